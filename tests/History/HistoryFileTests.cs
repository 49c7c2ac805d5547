using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Core;
using Model;
using Models;
using Serialization;
using Urls;
using Watchers;
using Xunit;

namespace Tests.History
{
    [Collection("SettingFolder")]
    public class HistoryFileTests : IDisposable
    {
        readonly string _Site = "hist" + Guid.NewGuid().ToString("N");

        string Dir => Path.Combine(AppPaths.SettingFolder.FullName, _Site);

        public HistoryFileTests() => Directory.CreateDirectory(Dir);

        public void Dispose() => Directory.Delete(Dir, true);

        static QueueEntry Entry(string url, DateTime time, string file) =>
            new QueueEntry(new UrlInfo(url), time, 1234, new Size(640, 480), QueueEntry.EntryKind.Secondary, 0, file == null ? null : new FileInfo(file));

        [Theory]
        [InlineData(ExportKind.Text)]
        [InlineData(ExportKind.ExportCsv)]
        public void HistoryIsReadBackAfterRestartWithoutExpiredEntries(ExportKind kind)
        {
            DateTime now = DateTime.Now.Date.AddHours(-1).AddSeconds(7);
            string saved = Path.Combine(Path.GetTempPath(), "画像 1.jpg");
            var list = new List<QueueEntry> { Entry("http://127.0.0.1/a/1.jpg", now, saved), Entry("http://127.0.0.1/old.jpg", now.AddDays(-30), null) };
            IListWriter writer = FileTypeRegistry.CreateWriter(kind);
            writer.Save(false, list, _Site);
            list.Add(Entry("http://127.0.0.1/a/page.html", now, null));
            writer.Save(false, list, _Site);
            Assert.Equal(2, Directory.GetFiles(Dir).Length);

            Dictionary<string, QueueEntry> read = FileTypeRegistry.CreateWriter(kind).ReadAll(_Site);
            Assert.Equal(new[] { "http://127.0.0.1/a/1.jpg", "http://127.0.0.1/a/page.html" }, new SortedSet<string>(read.Keys));
            QueueEntry e = read["http://127.0.0.1/a/1.jpg"];
            Assert.Equal(1234, e.Length);
            Assert.Equal(new Size(640, 480), e.ImageSize);
            Assert.Equal(QueueEntry.EntryKind.Secondary, e.Kind);
            Assert.Equal(now, e.AcquiredTime);
            Assert.Equal(saved, e.SavedFile.FullName);
            Assert.Null(read["http://127.0.0.1/a/page.html"].SavedFile);
            Assert.Single(Directory.GetFiles(Dir));

            writer.Invalidate(_Site);
            Assert.Empty(Directory.GetFiles(Dir));
            Assert.Empty(writer.ReadAll(_Site));
        }

        [Fact]
        public void IgcFileInCmdBecomesASiteAndIsRemoved()
        {
            var tmp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), _Site));
            var d = new DownloadSettings("other", false) { SiteUrl = new[] { "http://127.0.0.1/x/" }, BootAutoStart = true, LinkCount = 2 };
            d.SaveTo(tmp);
            string igc = Path.Combine(AppPaths.CmdFolder.FullName, _Site + "c.igc");
            File.Move(Path.Combine(tmp.FullName, AppPaths.DownLoadSettingFile), igc);
            tmp.Delete(true);
            SessionHolder made = null;
            FileWatcher.FileChangedHandler h = (s, e) => made = new SessionHolder(e.FullPath);
            FileWatcher.Instance.Changed += h;
            FileWatcher.Instance.IsWatching = true;
            FileWatcher.Instance.IsWatching = false;
            FileWatcher.Instance.Changed -= h;
            try
            {
                Assert.False(File.Exists(igc));
                Assert.True(made.IsActive);
                Assert.Equal(_Site + "c", made.Folder.Directory.Name);
                FolderNode site = FolderNode.Load(AppPaths.SettingFolder).ChildNodes.Single(n => n.Directory.Name == _Site + "c");
                Assert.Equal(new[] { "http://127.0.0.1/x/" }, site.Settings.SiteUrls);
                Assert.Equal(2, site.Settings.Data.LinkCount);
                Assert.Equal(_Site + "c", site.Settings.Name);
                Assert.Equal(string.Empty, site.Settings.ParentFolderName);
            }
            finally
            {
                made?.Folder.Directory.Delete(true);
            }
        }
    }
}
