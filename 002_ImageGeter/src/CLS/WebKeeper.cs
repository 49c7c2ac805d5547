using System;
using System.IO;
using Network;

namespace Http
{
	abstract partial class DownloadTask
	{
		private ProgressEventHandler progressHandler;
		private TcpConnection connection;
		private ResponseHeaders headers;
		private Stream inputStream;
		private Stream outputStream;
		private long downloadedSize;
		private ProgressCallback progressCallback;
		private DateTime lastProgressTime = DateTime.MinValue;

		public abstract bool IsCompleted { get; }
		public abstract FileInfo OutputFile { get; }
		public abstract long TotalSize { get; }

		protected abstract void OnBeginTransfer();
		protected abstract void OnEndTransfer();
		protected abstract void OnDownloading();
		public abstract void Start();
		public abstract void Stop();

		public long DownloadedSize
		{
			get { return downloadedSize; }
		}

		private bool ReadChunkedBody()
		{
			byte[] buffer = new byte[40960];
			while (true)
			{
				string line = connection.ReadLine();
				if (line.Length == 0)
					break;
				int size = Convert.ToInt32(line.Trim(), 16);
				if (size == 0)
					break;
				do
				{
					int count = buffer.Length < size ? buffer.Length : size;
					int read = connection.Read(buffer, count);
					if (read == 0)
						return false;
					outputStream.Write(buffer, 0, read);
					ReportProgress(0L, outputStream.Length);
					size -= read;
				} while (size > 0);
				line = connection.ReadLine();
			}
			buffer = null;
			return true;
		}

		protected DownloadTask()
		{
		}

		public class ProgressEventArgs
		{
			public readonly long Total;
			public readonly long Downsize;

			public ProgressEventArgs(long total, long downsize)
			{
				this.Total = total;
				this.Downsize = downsize;
			}
		}

		public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
		public delegate void ProgressCallback(long total, long downsize);
	}
}
