using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Network
{
	partial class TcpConnection
	{
		private NetworkStream stream;
		private StreamWriter writer;
		private BufferedStreamReader reader;
		private long bytesReceived;
		private StatusKind state;
		private bool viaProxy;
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
		public bool ViaProxy
		{
			get { return viaProxy; }
		}

		public bool Connect(string hostName, int port, bool viaProxy)
		{
			state = StatusKind.StatusBusy;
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
				client.Close();
				return false;
			}
			this.viaProxy = viaProxy;
			client.ReceiveTimeout = 5000;
			stream = client.GetStream();
			writer = new StreamWriter(stream);
			writer.AutoFlush = true;
			bytesReceived = 0L;
			reader = new BufferedStreamReader(stream);
			state = StatusKind.StatusOk;
			return true;
		}

		public void Disconnect()
		{
			client.Close();
			state = StatusKind.StatusClosed;
		}

		private IPAddress ResolveAddress(string hostName)
		{
			IPAddress[] addresses = Dns.GetHostAddresses(hostName);
			if (addresses.Length == 0)
				return null;
			lock (random)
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

			public bool HasBufferedData
			{
				get { return position < length; }
			}

			public byte ReadByte()
			{
				if (position >= length)
				{
					if (buffer == null)
						buffer = new byte[ProtocolLimits.MaxPayloadSize];
					TrafficMonitor.BeginRead();
					length = stream.Read(buffer, 0, buffer.Length);
					TrafficMonitor.EndRead(length);
					position = 0;
					if (length <= 0)
					{
						length = 0;
						throw new EndOfStreamException();
					}
				}
				return buffer[position++];
			}

			public int Read(byte[] destination, int count)
			{
				int read = Math.Min(count, length - position);
				Buffer.BlockCopy(buffer, position, destination, 0, read);
				position += read;
				return read;
			}
		}
	}
}
