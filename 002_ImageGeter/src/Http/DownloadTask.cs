/*
 * Reads an HTTP response body from an already-open connection into an output stream that
 * subclasses provide, and reports progress as it goes. Process drives the sequence: Start, then
 * OnBeginTransfer, then a body read chosen by the headers (chunked or length-delimited), optional
 * gzip or deflate decoding, and finally OnEndTransfer in every case. A compressed body is first
 * collected in a memory buffer and is decoded into the real output only after all of it has
 * arrived. Each written block updates DownloadedSize and calls OnDownloading, while calls to the
 * external callback are throttled.
 */
using System;
using System.IO;
using System.IO.Compression;
using Network;

namespace Http
{
	abstract partial class DownloadTask
	{
		private ProgressEventHandler progressHandler;
		private TcpConnection connection;
		private ResponseHeaders headers;
		private Stream inputStream;
		protected Stream outputStream;
		private long downloadedSize;
		private ProgressCallback progressCallback;
		/// <summary>
		/// Starts at MinValue so that the first progress report is never throttled.
		/// </summary>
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

		public bool Process(TcpConnection connection, ResponseHeaders headers, ProgressCallback callback)
		{
			this.connection = connection;
			this.headers = headers;
			this.progressCallback = callback;
			downloadedSize = 0L;
			// A subclass can mark itself complete in Start; in that case nothing is read and the
			// call returns success.
			Start();
			if (IsCompleted)
				return true;
			OnBeginTransfer();
			// The real output is kept here so it can be put back after a compressed body has been
			// buffered.
			Stream output = outputStream;
			bool result = false;
			try
			{
				// Compressed bodies are written into a MemoryStream, so progress during the read
				// counts compressed bytes.
				if (headers.ContentEncoding != ViewKind.None)
					outputStream = inputStream = new MemoryStream();
				if (headers.IsChunked)
					result = ReadChunkedBody();
				else
					result = ReadBody(headers.ContentLength);
				outputStream = output;
				// With no Content-Length the total was unknown, so a final report with total equal
				// to downloaded marks completion and gets past the throttle.
				if (result && !headers.ContentLength.HasValue)
					ReportProgress(downloadedSize, downloadedSize);
				if (result && inputStream != null)
				{
					// Rewinds the buffer so the decoder reads from its first byte.
					inputStream.Position = 0;
					Stream decoder;
					if (headers.ContentEncoding == ViewKind.Gzip)
						decoder = new GZipStream(inputStream, CompressionMode.Decompress);
					else
						decoder = new DeflateStream(inputStream, CompressionMode.Decompress);
					decoder.CopyTo(outputStream);
					decoder.Close();
				}
			}
			catch (IOException)
			{
				result = false;
			}
			catch (ObjectDisposedException)
			{
				result = false;
			}
			catch (InvalidDataException)
			{
				result = false;
			}
			finally
			{
				// Puts the subclass's stream back even when reading threw, so OnEndTransfer always
				// sees the real output.
				outputStream = output;
				inputStream = null;
				OnEndTransfer();
			}
			return result;
		}

		private bool ReadBody(long? contentLength)
		{
			byte[] buffer = new byte[Network.ProtocolLimits.MaxPayloadSize];
			long total = contentLength ?? 0L;
			// With no length, remaining starts at long.MaxValue, and the loop ends only on end of
			// stream or a read error; both count as success.
			long remaining = contentLength ?? long.MaxValue;
			while (remaining > 0)
			{
				int read;
				try
				{
					read = connection.Read(buffer, (int)Math.Min(buffer.Length, remaining));
				}
				catch (IOException)
				{
					if (contentLength.HasValue)
						throw;
					read = 0;
				}
				// A zero-byte read before the declared length is reached means the connection
				// closed early, so a length-delimited body fails.
				if (read == 0)
					return !contentLength.HasValue;
				outputStream.Write(buffer, 0, read);
				remaining -= read;
				ReportProgress(total, outputStream.Length);
			}
			return true;
		}

		private void ReportProgress(long total, long downloaded)
		{
			downloadedSize = downloaded;
			OnDownloading();
			if (progressCallback == null)
				return;
			// Sends at most one report per 100 ms, except that a report whose downloaded equals
			// total always goes through; for example 5000 of 5000 is sent even 10 ms after the
			// previous report.
			if (downloaded != total && (DateTime.Now - lastProgressTime).TotalMilliseconds < 100)
				return;
			lastProgressTime = DateTime.Now;
			progressCallback(total, downloaded);
		}

		private bool ReadChunkedBody()
		{
			byte[] buffer = new byte[Network.ProtocolLimits.MaxPayloadSize];
			while (true)
			{
				string line = connection.ReadLine();
				if (line.Length == 0)
					break;
				// The size line is hexadecimal, so "1a" gives a 26-byte chunk.
				int size = Convert.ToInt32(line.Trim(), 16);
				if (size == 0)
					break;
				do
				{
					// A chunk larger than the buffer is read in buffer-sized pieces.
					int count = buffer.Length < size ? buffer.Length : size;
					int read = connection.Read(buffer, count);
					if (read == 0)
						return false;
					outputStream.Write(buffer, 0, read);
					// Chunked transfers pass a total of 0, so these reports are throttled
					// normally.
					ReportProgress(0L, outputStream.Length);
					size -= read;
				} while (size > 0);
				// Consumes the line break that follows each chunk's data.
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
			public readonly long Downloaded;

			public ProgressEventArgs(long total, long downloaded)
			{
				this.Total = total;
				this.Downloaded = downloaded;
			}
		}

		public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
		public delegate void ProgressCallback(long total, long downloaded);
	}
}
