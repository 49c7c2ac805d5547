using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Extraction;
using Model;
using Models;
using SearchAnalyzers;
using Urls;
using Xunit;

namespace Tests.Analysis
{
    public class AnalyzerTests : IDisposable
    {
        readonly DirectoryInfo _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "an" + Guid.NewGuid().ToString("N")));
        readonly FolderNode _Site;
        Process _Server;

        public AnalyzerTests()
        {
            _Site = FolderNode.Load(_Dir).CreateChild("site");
        }

        public void Dispose()
        {
            if (_Server != null) { _Server.Kill(); _Server.WaitForExit(); }
            _Dir.Delete(true);
        }

        static string[] Run(SearchAnalyzer analyzer, string html, string page, NodeSettings settings, string prefix, ref string title)
        {
            var list = new List<UrlEntry>();
            analyzer.Analyze(new HtmlTokenizer(html), ref list, ref title, new UrlInfo(page), new UrlInfo(page), prefix, settings);
            return list.Select(e => e.Url.ToString()).ToArray();
        }

        [Fact]
        public void NullAnalyzerFollowsRulesRelativeToPageOrBaseTag()
        {
            DownloadSettings d = _Site.Settings.Data;
            d.UsesParentSetting_LinkCount = d.UsesParentSetting_LinkCancelChar = false;
            d.NoDownLoadStrings = new[] { "ads" };
            d.NoPageLink = d.BaseTagAnalysis = true;
            const string html = "<html><head><TITLE>Cats &amp; Dogs</TITLE><base href=\"/base/\"></head><body><!-- <a href=c.html> -->"
                + "<a href=\"p1.html#top\">x</a><A HREF='../up.html'><frame src=f.html><iframe src=\"/abs.html\"></iframe>"
                + "<img src=\"i.jpg\" onclick=\"open('big.jpg')\"><meta http-equiv=refresh content=\"0; url=next.html\">"
                + "<a href=\"ads/x.html\"><a href=\"/page/seen.html\"><a href=\"mailto:x@y\"> see http://h/t.html</body>";
            string title = null;
            Assert.Equal(new[] { "http://h/base/p1.html", "http://h/up.html", "http://h/base/f.html", "http://h/abs.html", "http://h/base/i.jpg", "http://h/base/big.jpg", "http://h/base/next.html" },
                Run(NullAnalyzer.Instance, html, "http://h/page/index.html", _Site.Settings, "http://h/page/seen", ref title));
            Assert.Equal("Cats & Dogs", title);
            d.BaseTagAnalysis = false;
            Assert.Equal(new[] { "http://h/page/p1.html", "http://h/up.html" }, Run(NullAnalyzer.Instance, html, "http://h/page/index.html", _Site.Settings, null, ref title).Take(2));
            Assert.Contains("http://h/t.html", Run(PlainLinkAnalyzer.Instance, html, "http://h/page/index.html", _Site.Settings, null, ref title));
        }

        [Fact]
        public void EveryUrlOfATextIsFoundAndLinksAreNormalisedOnTheirOwnPort()
        {
            string title = null;
            _Site.Settings.Data.UsesParentSetting_LinkCancelChar = false;
            _Site.Settings.Data.NoDownLoadStrings = new string[0];
            Assert.Equal(new[] { "http://h/a.html", "http://h/b.html" },
                Run(PlainLinkAnalyzer.Instance, "<p>see http://h/a.html and http://h/b.html</p>", "http://h/index.html", _Site.Settings, null, ref title));
            Assert.Equal(new[] { "http://h:8080/page/a/b.jpg?x=1" },
                Run(NullAnalyzer.Instance, "<img src=\"a//b.jpg?x=1\">", "http://h:8080/page/index.html", _Site.Settings, null, ref title));
        }

        [Fact]
        public void FactoryPicksTheAnalyzerAndChildPagesDeriveTheirs()
        {
            DownloadSettings d = _Site.Settings.Data;
            Assert.Same(NullAnalyzer.Instance, AnalyzerFactory.GetAnalyzer(_Site.Settings));
            d.YahooAnalyzer = true;
            Assert.Same(YahooImageAnalyzer.Instance, AnalyzerFactory.GetAnalyzer(_Site.Settings));
            d.GoogleAnalyzer = true;
            Assert.Same(GoogleSearchAnalyzer.Instance, AnalyzerFactory.GetAnalyzer(_Site.Settings));
            Assert.Same(NullAnalyzer.Instance, GoogleSearchAnalyzer.Instance.Derive(_Site.Settings));
            d.UsesParentSetting_LinkCount = false;
            d.SearchForUrlInText = true;
            Assert.Same(PlainLinkAnalyzer.Instance, GoogleSearchAnalyzer.Instance.Derive(_Site.Settings));
        }

        [Fact]
        public void SearchAnalyzersReadResultPagesOfTheStandIn()
        {
            DirectoryInfo files = _Dir.CreateSubdirectory("files");
            foreach (string name in new[] { "cat1.jpg", "cat2.png", "dog.jpg" }) File.WriteAllText(Path.Combine(files.FullName, name), name);
            string root = Repository.Root;
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _Server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(root, "stubs", "search", "search_server.py") + "\" \"" + files.FullName + "\" " + port) { UseShellExecute = false });
            string Fetch(string query)
            {
                for (int i = 0; ; i++)
                {
                    try { return new WebClient().DownloadString("http://127.0.0.1:" + port + "/search?" + query); }
                    catch (WebException) when (i < 50) { Thread.Sleep(100); }
                }
            }
            string[] found = { "http://search-files.test:" + port + "/files/cat1.jpg", "http://search-files.test:" + port + "/files/cat2.png" };
            string title = null, google = Fetch("q=cat"), yahoo = Fetch("p=cat");
            Assert.Equal(found, Run(GoogleSearchAnalyzer.Instance, google, "http://www.google.co.jp/search?q=cat", _Site.Settings, null, ref title));
            Assert.Empty(Run(GoogleSearchAnalyzer.Instance, google, "http://www.example.com/search?q=cat", _Site.Settings, null, ref title));
            Assert.Equal("cat", title);
            string[] images = Run(YahooImageAnalyzer.Instance, yahoo, "http://image.search.yahoo.co.jp/search?p=cat", _Site.Settings, null, ref title);
            Assert.Equal(found, images.Where(u => u.StartsWith("http://search-files.")).Distinct());
            Assert.Equal(4, images.Count(u => u.StartsWith("http://search-files.")));
            Assert.Equal(2, Run(NullAnalyzer.Instance, yahoo, "http://image.search.yahoo.co.jp/search?p=cat", _Site.Settings, null, ref title).Count(u => u.StartsWith("http://search-files.")));
        }

        [Fact]
        public void FindConditionsMatchWhenEveryEntryMatches()
        {
            var c = new FindConditions();
            var url = new UrlInfo("http://h/photos/cat_01.jpg");
            Assert.False(c.Matches(url));
            c.Entries = new[] { ParserBase.Create("jpg", FilterKind.Exact), ParserBase.Create("cat_", FilterKind.Contains) };
            Assert.True(c.Matches(url));
            c.Entries = new[] { ParserBase.Create("jpg", FilterKind.Exact), ParserBase.Create("dog", FilterKind.Contains) };
            Assert.False(c.Matches(url));
        }
    }
}
