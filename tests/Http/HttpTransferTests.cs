using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using Http;
using Model;
using Models;
using Network;
using Throughput;
using Transfer;
using Urls;
using Xunit;

namespace Tests.Http
{
    public class HttpTransferTests : IDisposable
    {
        internal static readonly byte[] Page = Encoding.ASCII.GetBytes("<html><body>" + new string('x', 5000) + "</body></html>");
        readonly DirectoryInfo _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "http" + Guid.NewGuid().ToString("N")));

        public void Dispose() => _Dir.Delete(true);

        internal static byte[] Respond(string request)
        {
            string path = request.Split(' ')[1];
            if (path.EndsWith("/length")) return TestServer.Response("200 OK", "Content-Type: text/html\r\n", Page);
            if (path.EndsWith("/chunked"))
            {
                string text = Encoding.ASCII.GetString(Page);
                string body = "bb8\r\n" + text.Substring(0, 3000) + "\r\n" + (text.Length - 3000).ToString("x") + "\r\n" + text.Substring(3000) + "\r\n0\r\n\r\n";
                return TestServer.Response("200 OK", "Transfer-Encoding: chunked\r\n", null).Concat(Encoding.ASCII.GetBytes(body)).ToArray();
            }
            if (path.EndsWith("/gzip"))
            {
                var packed = new MemoryStream();
                using (var gzip = new GZipStream(packed, CompressionMode.Compress)) gzip.Write(Page, 0, Page.Length);
                return TestServer.Response("200 OK", "Content-Encoding: gzip\r\n", packed.ToArray());
            }
            if (path.EndsWith("/moved")) return TestServer.Response("302 Found", "Location: /length\r\n", new byte[0]);
            if (path.EndsWith("/secret"))
            {
                string expected = "Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:pass"));
                return request.Contains(expected) ? TestServer.Response("200 OK", "", Page) : TestServer.Response("401 Unauthorized", "WWW-Authenticate: Basic realm=\"x\"\r\n", new byte[0]);
            }
            return TestServer.Response("404 Not Found", "", new byte[0]);
        }

        static HttpRequest Request(string url, TransferBase options, out TcpConnection connection)
        {
            connection = new TcpConnection();
            Assert.True(connection.Connect(options.Host, options.Port, options.IsProxy));
            var request = new HttpRequest(new UrlInfo(url), null, connection);
            Assert.Equal(ModeKind.Succeeded, request.Execute());
            return request;
        }

        static byte[] Get(string url, TransferBase options = null)
        {
            var request = Request(url, options ?? new NoProxy().Resolve(new UrlInfo(url)), out TcpConnection connection);
            var store = new InMemoryStore();
            Assert.Equal(ModeKind.Succeeded, request.Run(store));
            connection.Disconnect();
            Assert.Equal(200, request.Result.StatusCode);
            return store.Stream.ToArray();
        }

        [Fact]
        public void BodiesByLengthChunkedAndGzipAreRead()
        {
            using (var server = new TestServer(Respond))
            {
                foreach (var path in new[] { "/length", "/chunked", "/gzip" })
                    Assert.Equal(Page, Get(server.Url(path)));
                Assert.StartsWith("GET /length HTTP/1.1\r\nHost: 127.0.0.1:" + server.Port, server.Requests[0]);
                Assert.Contains("Accept-Encoding: gzip", server.Requests[0]);
            }
        }

        [Fact]
        public void HostProxyGetsTheAbsoluteUrl()
        {
            using (var server = new TestServer(Respond))
            {
                var url = new UrlInfo("http://images.example/length");
                Assert.Equal(Page, Get(url.AbsoluteUri, new HostProxy("127.0.0.1:" + server.Port).Resolve(url)));
                Assert.StartsWith("GET http://images.example/length HTTP/1.1\r\nHost: images.example\r\n", server.Requests[0]);
            }
        }

        FileInfo Save(TestServer server, string name, ScanMode mode)
        {
            string url = server.Url("/length");
            var request = Request(url, new NoProxy().Resolve(new UrlInfo(url)), out TcpConnection connection);
            var task = new FileStore(new FileInfo(Path.Combine(_Dir.FullName, name)), mode);
            Assert.Equal(ModeKind.Succeeded, request.Run(task));
            connection.Disconnect();
            return task.IsCompleted ? null : task.OutputFile;
        }

        [Fact]
        public void FilesAreSavedByEachSaveMode()
        {
            using (var server = new TestServer(Respond))
            {
                File.WriteAllText(Path.Combine(_Dir.FullName, "a.jpg"), "old");
                Assert.Null(Save(server, "a.jpg", ScanMode.NoSave));
                Assert.Equal("old", File.ReadAllText(Path.Combine(_Dir.FullName, "a.jpg")));
                Assert.Equal("a(1).jpg", Save(server, "a.jpg", ScanMode.AddSequential).Name);
                Assert.Equal("a(2).jpg", Save(server, "a.jpg", ScanMode.AddSequential).Name);
                Assert.Equal("a.jpg", Save(server, "a.jpg", ScanMode.Overwrite).Name);
                Assert.Equal(Page, File.ReadAllBytes(Path.Combine(_Dir.FullName, "a.jpg")));
                Assert.Equal(Page, File.ReadAllBytes(Path.Combine(_Dir.FullName, "a(2).jpg")));
            }
        }

        [Theory]
        [InlineData(LayoutKind.SaveFolderUrlFolderFile, 0, "t", "a/..%2F..%2F..%2F..%2Fx.jpg")]
        [InlineData(LayoutKind.SaveFolderFile, 3, "..", "x.jpg")]
        public void CrawledImagesAreSavedInsideTheSaveFolder(LayoutKind layout, int pattern, string title, string link)
        {
            var image = new MemoryStream();
            using (var bitmap = new Bitmap(300, 300)) bitmap.Save(image, System.Drawing.Imaging.ImageFormat.Jpeg);
            string page = "<html><head><title>" + title + "</title></head><body><img src=\"" + link + "\"></body></html>";
            using (var server = new TestServer(r => r.Split(' ')[1].EndsWith(".jpg") ? TestServer.Response("200 OK", "Content-Type: image/jpeg\r\n", image.ToArray())
                : TestServer.Response("200 OK", "Content-Type: text/html\r\n", Encoding.ASCII.GetBytes(page))))
            {
                var connections = new ConnectionManager();
                NodeSettings settings = FolderNode.Load(_Dir).Settings;
                DownloadSettings data = settings.Data;
                data.SiteUrl = new[] { server.Url("/site/index.html") };
                data.DataSizeMinValue = 0;
                data.SavePathBase = Path.Combine(_Dir.FullName, "save");
                data.PageTitleOnSaveFolder = true;
                data.SavePathPatternType = pattern;
                data.FolderPreservationType = layout;
                data.CompleteSound = false;
                data.TreeNodeType = PriorityKind.NonRoot;
                DirectoryInfo history = Directory.CreateDirectory(Path.Combine(Core.AppPaths.SettingFolder.FullName, _Dir.Name));
                var site = new DownloadManager(settings);
                site.Initialize();
                connections.Start();
                try
                {
                    connections.Connect(site);
                    for (int i = 0; i < 300 && !site.IsIdle; i++)
                        Thread.Sleep(100);
                    Assert.Single(Directory.GetFiles(_Dir.FullName, "*.jpg", SearchOption.AllDirectories));
                    Assert.Single(Directory.GetFiles(data.SavePathBase, "*.jpg", SearchOption.AllDirectories));
                }
                finally
                {
                    connections.Stop();
                    history.Delete(true);
                }
            }
        }

        [Fact]
        public void SpeedMeterCountsReceivedBytes()
        {
            using (var server = new TestServer(Respond))
            {
                long before = SpeedMeter.Instance.TotalBytes;
                Get(server.Url("/length"));
                for (int i = 0; i < 100 && SpeedMeter.Instance.TotalBytes - before < Page.Length; i++)
                    Thread.Sleep(100);
                Assert.True(SpeedMeter.Instance.TotalBytes - before >= Page.Length);
            }
        }
    }
}
