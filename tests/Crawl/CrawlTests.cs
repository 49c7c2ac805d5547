using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Text;
using System.Threading;
using Model;
using Models;
using Tests.Http;
using Xunit;

namespace Tests.Crawl
{
    /// <summary>
    /// A site of a few pages served on 127.0.0.1, crawled by a DownloadManager joined to a ConnectionManager.
    /// </summary>
    public class CrawlTests : IDisposable
    {
        readonly TestServer _Server;
        readonly Dictionary<string, byte[]> _Files = new Dictionary<string, byte[]>();
        readonly ManualResetEvent _SlowGate = new ManualResetEvent(true);
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "crawl" + Guid.NewGuid().ToString("N"));
        readonly string _Base;
        string History => Path.Combine(Core.AppPaths.SettingFolder.FullName, Path.GetFileName(_Dir));
        readonly ConnectionManager _Connections = new ConnectionManager();

        public CrawlTests()
        {
            _Server = new TestServer(Respond);
            _Base = _Server.Url("/");

            Page("site/index.html", "<title>Top:Page</title><a href=\"page1.html\">1</a><a href=\"../out/index.html\">out</a>"
                + "<img src=\"big.jpg\"><img src=\"small.jpg\"><img src=\"banner.jpg\"><img src=\"pic.gif\">"
                + "<img src=\"ad_photo.jpg\"><img src=\"missing.jpg\"><img src=\"slow.jpg\">");
            Page("site/page1.html", "<a href=\"page2.html\">2</a><img src=\"p1.jpg\">");
            Page("site/page2.html", "<img src=\"p2.jpg\">");
            Page("out/index.html", "<img src=\"o.jpg\">");
            foreach (string name in new[] { "big", "p1", "p2", "ad_photo", "slow" })
                _Files["site/" + name + ".jpg"] = Image(300, 300, ImageFormat.Jpeg);
            _Files["out/o.jpg"] = Image(300, 300, ImageFormat.Jpeg);
            _Files["site/small.jpg"] = Image(50, 50, ImageFormat.Jpeg);
            _Files["site/banner.jpg"] = Image(600, 100, ImageFormat.Jpeg);
            _Files["site/pic.gif"] = Image(300, 300, ImageFormat.Gif);
            _Connections.Start();
        }

        public void Dispose()
        {
            _SlowGate.Set();
            _Connections.Stop();
            _Server.Dispose();
            try { Directory.Delete(_Dir, true); } catch (IOException) { }
            try { Directory.Delete(History, true); } catch (IOException) { }
        }

        void Page(string path, string html) => _Files[path] = Encoding.UTF8.GetBytes("<html><body>" + html + "</body></html>");

        static byte[] Image(int width, int height, ImageFormat format)
        {
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.SteelBlue);
                bitmap.Save(stream, format);
                return stream.ToArray();
            }
        }

        byte[] Respond(string request)
        {
            string path = RequestPath(request);
            if (path.EndsWith("slow.jpg"))
                _SlowGate.WaitOne();
            byte[] body;
            if (!_Files.TryGetValue(path, out body))
                return TestServer.Response("404 Not Found", "", new byte[0]);
            string type = path.EndsWith(".html") ? "text/html" : path.EndsWith(".gif") ? "image/gif" : "image/jpeg";
            return TestServer.Response("200 OK", "Content-Type: " + type + "\r\n", body);
        }

        static string RequestPath(string request) => request.Split(' ')[1].TrimStart('/');

        int Hits(string path)
        {
            lock (_Server.Requests)
                return _Server.Requests.Count(r => RequestPath(r) == path);
        }

        /// <summary>A site whose images keep by size, extension, excluded strings; saved under date and extension folders.</summary>
        DownloadManager Site(int outSite, int depth)
        {
            Directory.CreateDirectory(_Dir);
            NodeSettings settings = FolderNode.Load(new DirectoryInfo(_Dir)).Settings;
            DownloadSettings data = settings.Data;
            data.SiteUrl = new[] { _Base + "site/index.html" };
            data.OutSiteCount = outSite;
            data.LinkCount = depth;
            data.DataSizeMinValue = 0;
            data.MinSizeCancel = true;
            data.BannerCancel = true;
            data.NoDownLoadStrings = new[] { "ad_" };
            data.ErrorRetryCount = 2;
            data.SavePathBase = Path.Combine(_Dir, "save");
            data.DateOnSaveFolder = true;
            data.ExtensionOnSaveFolder = true;
            data.SavePathPatternType = 21;
            data.CompleteSound = false;
            // 履歴はサイトの名前のフォルダへ(ルートの履歴は設定フォルダで他のテストと共有され、同じポートの URL を訪問済みにする)
            data.TreeNodeType = PriorityKind.NonRoot;
            Directory.CreateDirectory(History);
            DownloadManager site = new DownloadManager(settings);
            site.Initialize();
            return site;
        }

        string SaveFolder => Path.Combine(_Dir, "save", DateTime.Now.ToString("yyyyMMdd"), "jpg");

        string[] Saved() => Directory.Exists(Path.Combine(_Dir, "save"))
            ? Directory.GetFiles(Path.Combine(_Dir, "save"), "*", SearchOption.AllDirectories).Select(Path.GetFileName).OrderBy(n => n).ToArray()
            : new string[0];

        static void WaitIdle(DownloadManager site)
        {
            for (int i = 0; i < 300 && !site.IsIdle; i++)
                Thread.Sleep(100);
            Assert.True(site.IsIdle, "crawl did not finish");
        }

        [Theory]
        [InlineData(0, 1, new[] { "big.jpg", "p1.jpg", "slow.jpg" })]
        [InlineData(1, 2, new[] { "big.jpg", "o.jpg", "p1.jpg", "p2.jpg", "slow.jpg" })]
        public void SavesTheImagesTheSiteRulesKeep(int outSite, int depth, string[] expected)
        {
            DownloadManager site = Site(outSite, depth);
            _Connections.Connect(site);
            WaitIdle(site);

            Assert.Equal(expected, Saved());
            Assert.True(File.Exists(Path.Combine(SaveFolder, "big.jpg")));
            Assert.Equal(_Files["site/big.jpg"], File.ReadAllBytes(Path.Combine(SaveFolder, "big.jpg")));
            Assert.Equal(3, Hits("site/missing.jpg"));
            Assert.Equal(depth >= 2 ? 1 : 0, Hits("site/page2.html"));
            Assert.Equal(outSite >= 1 ? 1 : 0, Hits("out/index.html"));

            DownloadManager.QueueCounts counts = site.Counts;
            Assert.Equal(expected.Length, counts.Removed);
            Assert.Equal(1, counts.Completed);
            Assert.Equal(site.ItemsSnapshot.Length, counts.Stopped + counts.Completed);
            Assert.Equal(0, counts.Waiting + counts.Active + counts.Paused + counts.Failed + counts.Analyzing);
        }

        [Theory]
        [InlineData(LayoutKind.SaveFolderUrlFolderFile, OrientationKind.UseWebTitle, ScanMode.NoSave, "127.0.0.1/site/big.jpg|127.0.0.1/site/slow.jpg")]
        [InlineData(LayoutKind.LiteralDelivery, OrientationKind.UseWebTitle, ScanMode.NoSave, "127.0.0.1_site_big.jpg|127.0.0.1_site_slow.jpg")]
        [InlineData(LayoutKind.SaveFolderFile, OrientationKind.UsePageTitle, ScanMode.AddSequential, "Top_Page(1).jpg|Top_Page.jpg")]
        [InlineData(LayoutKind.SaveFolderFile, OrientationKind.UsePageTitle, ScanMode.NoSave, "Top_Page.jpg")]
        public void NamesFilesByTheSaveRules(LayoutKind layout, OrientationKind naming, ScanMode mode, string expected)
        {
            DownloadManager site = Site(0, 0);
            site.FilterSettings.Data.FolderPreservationType = layout;
            site.FilterSettings.Data.FileNamePreservationType = naming;
            site.FilterSettings.Data.FileUpdateType = mode;
            _Connections.Connect(site);
            WaitIdle(site);
            string[] files = Directory.GetFiles(SaveFolder, "*", SearchOption.AllDirectories)
                .Select(f => f.Substring(SaveFolder.Length + 1).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal).ToArray();
            Assert.Equal(expected.Split('|'), files);
        }

        [Fact]
        public void ScheduledTimeStartsTheSite()
        {
            DownloadManager site = Site(0, 1);
            _Connections.Scheduler.Schedule(site, new[] { DateTime.Now.TimeOfDay + TimeSpan.FromSeconds(1) }, false);
            Thread.Sleep(300);
            Assert.Equal(0, Hits("site/index.html"));
            for (int i = 0; i < 100 && Hits("site/index.html") == 0; i++)
                Thread.Sleep(100);
            WaitIdle(site);
            Assert.True(_Connections.IsConnected(site));
            Assert.True(File.Exists(Path.Combine(SaveFolder, "big.jpg")));
        }

        [Fact]
        public void AFetchThatKeepsFailingIsShownAsFailed()
        {
            DownloadManager site = Site(0, 0);
            _Connections.Connect(site);
            WaitIdle(site);
            UrlEntry2 missing = site.ItemsSnapshot.Single(i => i.Entry.Source.LocalPath.EndsWith("missing.jpg"));
            Assert.Equal(UrlEntry2.ConnectStatus.Failed, missing.Status);
            Assert.Equal(UrlEntry2.ConnectStatus.Ready, site.ItemsSnapshot.Single(i => i.Entry.Source.LocalPath.EndsWith("big.jpg")).Status);
        }

        [Fact]
        public void AMalformedAddressDoesNotKeepTheOthersFromBeingAdded()
        {
            DownloadManager site = Site(0, 0);
            site.AddUrls(new[] { "://bad", _Base + "site/page2.html" });
            Assert.Equal(2, site.Counts.Waiting);
        }

        [Fact]
        public void StopsResumesAndDoesNotFetchSavedFilesAgain()
        {
            string log = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".log");
            string sound = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".wav");
            File.WriteAllBytes(sound, new byte[44]);
            Environment.SetEnvironmentVariable("WINMM_SOUND_LOG", log);
            try
            {
                _SlowGate.Reset();
                DownloadManager site = Site(0, 1);
                site.FilterSettings.Data.CompleteSound = true;
                site.FilterSettings.Data.CompleteSoundFile = sound;
                Assert.Equal(1, site.Counts.Waiting);
                Thread.Sleep(300);
                Assert.Equal(0, Hits("site/index.html"));

                _Connections.Connect(site);
                for (int i = 0; i < 100 && Hits("site/slow.jpg") == 0; i++)
                    Thread.Sleep(100);
                _Connections.Disconnect(site);
                _SlowGate.Set();
                Thread.Sleep(500);
                Assert.False(File.Exists(Path.Combine(SaveFolder, "slow.jpg")));
                Assert.True(site.Counts.Waiting > 0);
                Assert.False(File.Exists(log));

                _Connections.Connect(site);
                WaitIdle(site);
                Assert.True(File.Exists(Path.Combine(SaveFolder, "slow.jpg")));
                Thread.Sleep(200);
                Assert.Equal(new[] { sound }, File.ReadAllLines(log));

                int index = Hits("site/index.html"), big = Hits("site/big.jpg"), p1 = Hits("site/p1.jpg");
                site.AddUrls(site.FilterSettings.SiteUrls);
                WaitIdle(site);
                Assert.Equal(index + 1, Hits("site/index.html"));
                Assert.Equal(big, Hits("site/big.jpg"));
                Assert.Equal(p1, Hits("site/p1.jpg"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINMM_SOUND_LOG", null);
                File.Delete(log);
                File.Delete(sound);
            }
        }
    }
}
