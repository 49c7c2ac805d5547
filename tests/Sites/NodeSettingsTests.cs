using System;
using System.Drawing;
using System.IO;
using Model;
using Urls;
using Xunit;

namespace Tests.Sites
{
    public class NodeSettingsTests : IDisposable
    {
        readonly DirectoryInfo _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ns" + Guid.NewGuid().ToString("N")));
        readonly FolderNode _Site, _Child;

        public NodeSettingsTests()
        {
            _Site = FolderNode.Load(_Dir).CreateChild("site");
            _Child = _Site.CreateChild("child");
        }

        public void Dispose() => _Dir.Delete(true);

        static UrlInfo U(string s) => new UrlInfo(s);

        [Fact]
        public void LinkLengthAndDepthStayWithinOutSiteAndLinkCountOfTheParent()
        {
            _Site.Settings.Data.UsesParentSetting_LinkCount = false;
            _Site.Settings.Data.OutSiteCount = 1;
            _Site.Settings.Data.LinkCount = 2;
            Assert.True(_Site.Settings.Accepts(1, 2));
            Assert.False(_Site.Settings.Accepts(2, 2));
            Assert.False(_Site.Settings.Accepts(1, 3));
            Assert.True(_Child.Settings.Accepts(1, 2));
            _Child.Settings.Data.UsesParentSetting_LinkCount = false;
            Assert.False(_Child.Settings.Accepts(1, 2));
            Assert.True(_Child.Settings.Accepts(0, 0));
        }

        [Fact]
        public void UrlNeedsExtensionOrFindConditionAndNoExcludedString()
        {
            NodeSettings s = _Child.Settings;
            _Site.Settings.Data.UsesParentSetting_SaveFile = false;
            _Site.Settings.Data.UsesParentSetting_LinkCancelChar = false;
            Assert.True(s.Accepts(U("http://h/a/b.JPG")));
            Assert.False(s.Accepts(U("http://h/a/b.png")));
            Assert.True(s.IsExcluded(U("http://h/b.jpg?x=1")));
            Assert.False(s.Accepts(U("http://h/b.jpg?x=1")));
            _Site.Settings.Data.FindSettings.Entries = new[] { ParserBase.Create("png", FilterKind.Exact) };
            Assert.True(s.Accepts(U("http://h/a/b.png")));
            _Site.Settings.Data.NoDownLoadStrings = new[] { "", "ads" };
            Assert.True(s.Accepts(U("http://h/b.png?x=1")));
            Assert.False(s.Accepts(U("http://ads.h/b.png")));
        }

        [Fact]
        public void ByteLengthMustLieInTheSizeRange()
        {
            _Site.Settings.Data.UsesParentSetting_SaveFile = false;
            _Site.Settings.Data.DataSizeMinValue = 10;
            _Site.Settings.Data.DataSizeMaxValue = 20;
            Assert.False(_Child.Settings.Accepts(9L));
            Assert.True(_Child.Settings.Accepts(10L));
            Assert.True(_Child.Settings.Accepts(20L));
            Assert.False(_Child.Settings.Accepts(21L));
        }

        [Fact]
        public void ImageSizeRejectsBelowMinimumAndBannerShapes()
        {
            DownloadSettings d = _Site.Settings.Data;
            d.UsesParentSetting_SaveImage = false;
            d.MinSizeCancel = true;
            d.MinSize = new Size(100, 50);
            Assert.False(_Child.Settings.AcceptsSize(new Size(99, 50)));
            Assert.False(_Child.Settings.AcceptsSize(new Size(100, 49)));
            Assert.True(_Child.Settings.AcceptsSize(new Size(100, 50)));
            d.BannerCancel = true;
            d.BannerRaito = 4f;
            Assert.True(_Child.Settings.AcceptsSize(new Size(399, 100)));
            Assert.False(_Child.Settings.AcceptsSize(new Size(400, 100)));
            Assert.False(_Child.Settings.AcceptsSize(new Size(100, 400)));
        }

        [Fact]
        public void VisitedPrefixCountsOnlyWithNoPageLink()
        {
            UrlInfo url = U("http://h/list.php?page=2");
            Assert.False(_Child.Settings.IsVisited(url, "http://h/list.php"));
            _Site.Settings.Data.UsesParentSetting_LinkCount = false;
            _Site.Settings.Data.NoPageLink = true;
            Assert.True(_Child.Settings.IsVisited(url, "http://h/list.php"));
            Assert.False(_Child.Settings.IsVisited(url, "http://h/other"));
        }

        [Fact]
        public void GroupedValuesFollowTheParentWhileTheBoxIsOn()
        {
            _Site.Settings.Data.UsesParentSetting_SaveFolder = false;
            _Site.Settings.Data.SavePathBase = "base";
            _Site.Settings.Data.UsesParentSetting_ConnectionLimiter2 = false;
            _Site.Settings.Data.NextConnectionTime = 7;
            Assert.Equal("base", _Child.Settings.SavePathBase);
            Assert.Equal(7, _Child.Settings.NextConnectionTime);
            _Site.Settings.Data.UsesParentSetting_SaveName = false;
            _Site.Settings.Data.FileUpdateType = ScanMode.Overwrite;
            _Site.Settings.Data.UsesPranetSetting_Authorizations = false;
            _Site.Settings.Data.Authorizations.Add(new Scheduling.AuthorizationEntry { Site = "http://a/" });
            Assert.Equal(ScanMode.Overwrite, _Child.Settings.FileUpdateType);
            Assert.NotNull(_Child.Settings.Authorizations.Find(U("http://a/x.jpg")));
            _Child.Settings.Data.UsesParentSetting_SaveFolder = false;
            Assert.NotEqual("base", _Child.Settings.SavePathBase);
        }
    }
}
