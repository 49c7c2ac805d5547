/*
 * Pairs a stream with the handler that consumes it; Process, called on the parser thread, hands
 * the stream to that handler.
 */
using System.IO;
using Delegates;

namespace Downloader
{
	class ParseJob
	{
		public readonly Stream SourceStream;
		public readonly StreamBodyHandler Callback;

		public ParseJob(Stream stream, StreamBodyHandler callback)
		{
			this.SourceStream = stream;
			this.Callback = callback;
		}

		public void Process()
		{
			Callback.Invoke(SourceStream);
		}
	}
}
