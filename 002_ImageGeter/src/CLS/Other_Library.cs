using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Urls
{
	partial class UrlInfo
	{
		private string extension;
		private string fileName;
		private string normalizedUrl;
		private string host;
		private int port;
		private string originalUrl;
		private Uri uri;

		public string Extension
		{
			get
			{
				if (extension == null)
				{
					string path = ParsedUri.LocalPath;
					int index = path.LastIndexOf('.');
					if (index != -1)
						extension = path.Substring(index + 1).ToLower();
				}
				return extension;
			}
		}
		public string FileName
		{
			get
			{
				if (fileName == null)
				{
					fileName = ParsedUri.LocalPath;
					int index = fileName.LastIndexOf('/');
					if (index != -1)
						fileName = fileName.Substring(index + 1);
					fileName = fileName.ToLower();
				}
				return fileName;
			}
		}
		public string NormalizedUrl
		{
			get
			{
				if (normalizedUrl == null)
					normalizedUrl = ParsedUri.Scheme + "://" + ParsedUri.Host + "/" + ParsedUri.LocalPath;
				return normalizedUrl;
			}
		}
		public string Host
		{
			get
			{
				if (host == null)
					host = ParsedUri.Host;
				return host;
			}
		}
		public string Scheme
		{
			get { return ParsedUri.Scheme; }
		}
		public string LocalPath
		{
			get { return ParsedUri.LocalPath; }
		}
		public string PathAndQuery
		{
			get { return ParsedUri.PathAndQuery; }
		}
		public string Query
		{
			get { return ParsedUri.Query; }
		}

		public UrlInfo(string url)
		{
			this.originalUrl = url;
		}
		public UrlInfo(UrlInfo baseUrl, string relativeUrl)
		{
			if (baseUrl.uri == null)
			{
				this.uri = new Uri(new Uri(baseUrl.originalUrl), relativeUrl);
				return;
			}
			this.uri = new Uri(baseUrl.uri, relativeUrl);
		}

		public override string ToString()
		{
			return ParsedUri.ToString();
		}
	}
}
namespace Network
{
	partial class TcpConnection
	{
		private NetworkStream stream;
		private StreamWriter writer;
		private BufferedStreamReader reader;
		private long bytesReceived;
		private StatusKind state;
		private bool isSecure;
		private TcpClient client;

		private static Random random = new Random();

		public long BytesReceived
		{
			get { return bytesReceived; }
		}
		public bool HasData
		{
			get { return reader.HasBufferedData || stream.DataAvailable; }
		}
		public StatusKind State
		{
			get { return state; }
		}
		public bool IsSecure
		{
			get { return isSecure; }
		}

		public bool Connect(string hostName, int port, bool secure)
		{
			state = StatusKind.Connecting;
			try
			{
				client = new TcpClient();
				IPEndPoint endPoint = new IPEndPoint(ResolveAddress(hostName), port);
				client.Connect(endPoint);
				client.ReceiveBufferSize = 204800;
				client.NoDelay = true;
			}
			catch (SocketException)
			{
				return false;
			}
			isSecure = secure;
			client.ReceiveTimeout = 5000;
			stream = client.GetStream();
			writer = new StreamWriter(stream);
			writer.AutoFlush = true;
			bytesReceived = 0L;
			reader = new BufferedStreamReader(stream);
			state = StatusKind.Connected;
			return true;
		}

		public void Disconnect()
		{
			client.Close();
			state = StatusKind.Disconnected;
		}

		private IPAddress ResolveAddress(string hostName)
		{
			IPAddress[] addresses = Dns.GetHostAddresses(hostName);
			if (addresses.Length == 0)
				return null;
			return addresses[random.Next(addresses.Length)];
		}

		public void Send(string text)
		{
			writer.Write(text);
		}

		public int Read(byte[] buffer, int count)
		{
			int read;
			if (reader.HasBufferedData)
			{
				read = reader.Read(buffer, count);
			}
			else
			{
				TrafficMonitor.BeginRead();
				read = stream.Read(buffer, 0, count);
				TrafficMonitor.EndRead(read);
			}
			bytesReceived += read;
			return read;
		}

		public string ReadLine()
		{
			byte[] line = new byte[256];
			int length = 0;
			while (true)
			{
				if (2 <= length && line[length - 2] == 13 && line[length - 1] == 10)
					return Encoding.ASCII.GetString(line, 0, length - 2);
				if (1 <= length && line[length - 1] == 10)
					return Encoding.ASCII.GetString(line, 0, length - 1);
				if (line.Length <= length)
				{
					const int maxLineLength = 65536;
					if (maxLineLength <= line.Length)
						throw new IOException("Line exceeds the maximum length of " + maxLineLength + " bytes.");
					Array.Resize(ref line, line.Length * 2);
				}
				line[length] = reader.ReadByte();
				length++;
			}
		}

		public TcpConnection()
		{
		}

		private partial class BufferedStreamReader
		{
			private NetworkStream stream;
			private byte[] buffer;
			private int position;
			private int length;

			public BufferedStreamReader(NetworkStream stream)
			{
				this.stream = stream;
				this.position = 0;
				this.length = 0;
			}
		}
	}
}
