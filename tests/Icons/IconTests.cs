using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Icons;
using Icons2;
using Xunit;

namespace Tests.Icons
{
    public class IconTests
    {
        [Fact]
        public void CatalogListsHoldTheirImagesAndLoaderGivesIconsThroughTheStandIn()
        {
            Repository.SeedRegistry();

            var catalog = IconCatalog.Instance;
            Assert.Equal(4, catalog.SettingTreeImages.Images.Count);
            Assert.Equal(6 + 2, catalog.SiteTreeImages.Images.Count);
            Assert.Equal(25 + 1, catalog.MenuImages.Images.Count);
            Assert.Equal(7, catalog.UrlListImages.Images.Count);
            Assert.Equal(new Size(16, 16), IconCatalog.GetImage(IconCatalog.MenuIcon.Spare).Size);
            Assert.NotNull(IconCatalog.GetImage(IconCatalog.PreviewIcon.SmallSize));
            Assert.NotNull(IconCatalog.GetImage(IconCatalog.StatusIcon.Memory));

            Assert.Equal(new Size(16, 16), IconLoader.GetSmallIcon("jpg").Size);
            Assert.Equal(new Size(32, 32), IconLoader.GetLargeIcon("jpg").Size);
            Assert.Equal(new Size(32, 32), IconLoader.GetLargeIconAt(IconLoader.IconKind.FolderOpen).Size);
            Assert.Equal(new Size(16, 16), new IconExtractor("shell32.dll").GetIcon(3).Size);
        }

        [Fact]
        public void StatusBarLevelFallsBackToNormalAfterAnOverload()
        {
            ConnectionStatusBar bar = new ConnectionStatusBar();
            bar.InitializePanels(true, false, false, false);
            Models.DownloadManager.QueueCounts overloaded = new Models.DownloadManager.QueueCounts(), normal = new Models.DownloadManager.QueueCounts();
            for (int i = 0; i <= Core.AppContext.Settings.AnalyzeQueueLimit / 2; i++)
            {
                Models.DownloadManager.QueueCounts.Increment(overloaded, Models.UrlEntry2.StateFlags.Error);
                if (i < 5) Models.DownloadManager.QueueCounts.Increment(normal, Models.UrlEntry2.StateFlags.Error);
            }
            for (int i = 0; i < 10; i++) bar.UpdateCounts(overloaded);
            Assert.Equal(ConnectionStatusBar.LoadLevel.Overloaded, bar.CurrentLevel);
            for (int i = 0; i < 10; i++) bar.UpdateCounts(normal);
            Assert.Equal(ConnectionStatusBar.LoadLevel.Normal, bar.CurrentLevel);
        }
    }
}
