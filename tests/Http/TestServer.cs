using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests.Http
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 that answers each request through a function and keeps connections alive.
    /// </summary>
    sealed class TestServer : IDisposable
    {
        readonly TcpListener _Listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Func<string, byte[]> _Respond;
        public readonly List<string> Requests = new List<string>();
        public int Connections;

        public int Port => ((IPEndPoint)_Listener.LocalEndpoint).Port;
        public string Url(string path) => "http://127.0.0.1:" + Port + path;

        public TestServer(Func<string, byte[]> respond)
        {
            _Respond = respond;
            _Listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public static byte[] Response(string status, string headers, byte[] body)
        {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\n" + headers + (body == null ? "" : "Content-Length: " + body.Length + "\r\n") + "\r\n");
            var all = new MemoryStream();
            all.Write(head, 0, head.Length);
            if (body != null) all.Write(body, 0, body.Length);
            return all.ToArray();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _Listener.AcceptTcpClient();
                    Interlocked.Increment(ref Connections);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        var head = new StringBuilder();
                        int b;
                        while (!head.ToString().EndsWith("\r\n\r\n") && (b = stream.ReadByte()) != -1)
                            head.Append((char)b);
                        if (head.Length == 0) return;
                        lock (Requests) Requests.Add(head.ToString());
                        byte[] response = _Respond(head.ToString());
                        stream.Write(response, 0, response.Length);
                        if (Encoding.ASCII.GetString(response).Contains("Connection: close")) return;
                    }
                }
                catch (IOException) { }
            }
        }

        public void Dispose() => _Listener.Stop();
    }
}
