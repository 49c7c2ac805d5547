using System;
using System.Drawing;
using System.IO;
using Core;
using Model;
using Models;
using Urls;
using Xunit;

namespace Tests.History
{
    [Collection("SettingFolder")]
    public class ItemCacheTests : IDisposable
    {
        readonly NodeSettings _Settings = new NodeSettings();

        string Dir => Path.Combine(AppPaths.SettingFolder.FullName, _Settings.Name);

        public ItemCacheTests()
        {
            _Settings.Data.Name = "cache" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(Dir);
        }

        public void Dispose() => Directory.Delete(Dir, true);

        [Theory]
        [InlineData(ExportKind.Text)]
        [InlineData(ExportKind.ExportXml)]
        public void SiteHistoryKeptAcrossRestartUntilCleared(ExportKind kind)
        {
            Core.AppContext.Settings.GetFileSaveType = kind;
            var url = new UrlInfo("http://127.0.0.1/p/1.png");
            var cache = new ItemCache(_Settings);
            Assert.False(cache.GetOrAdd(url, out QueueEntry e));
            e.Length = 99;
            e.ImageSize = new Size(3, 4);
            e.Kind = QueueEntry.EntryKind.Secondary;
            e.SavedFile = new FileInfo(Path.Combine(Dir, "1.png"));
            cache.Refresh(false);

            Assert.True(new ItemCache(_Settings).GetOrAdd(url, out QueueEntry r));
            Assert.Equal(99, r.Length);
            Assert.Equal(new Size(3, 4), r.ImageSize);
            Assert.Equal(QueueEntry.EntryKind.Secondary, r.Kind);
            Assert.Equal(e.AcquiredTime.ToString("s"), r.AcquiredTime.ToString("s"));
            Assert.Equal(e.SavedFile.FullName, r.SavedFile.FullName);

            cache.ClearHistory();
            cache.SaveData(false);
            Assert.False(new ItemCache(_Settings).GetOrAdd(url, out r));
            Core.AppContext.Settings.GetFileSaveType = ExportKind.Text;
        }

        [Fact]
        public void FindsTheEntryOfAFileThatTwoAddressesSavedTo()
        {
            var cache = new ItemCache(_Settings);
            var file = new FileInfo(Path.Combine(Dir, "same.png"));
            File.WriteAllText(file.FullName, "");
            foreach (string url in new[] { "http://127.0.0.1/a/same.png", "http://127.0.0.1/b/same.png" })
            {
                cache.GetOrAdd(new UrlInfo(url), out QueueEntry e);
                e.SavedFile = file;
            }
            Assert.Single(cache.GetItemsForFiles(new[] { file }));
        }
    }
}
