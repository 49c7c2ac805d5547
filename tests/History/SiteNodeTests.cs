using System;
using System.IO;
using System.Linq;
using System.Threading;
using Core;
using Model;
using Models;
using Xunit;

namespace Tests.History
{
    [Collection("SettingFolder")]
    public class SiteNodeTests
    {
        [Fact]
        public void StartStartsTheConnectionsAndStopStopsThem()
        {
            var root = new SiteNode(FolderNode.Load(AppPaths.SettingFolder));
            root.Start();
            Assert.False(root.Connections.IsStopped);
            root.Stop();
            Assert.True(root.Connections.IsStopped);
        }

        [Fact]
        public void RestoreBuildsTheTreeStartsBootSitesAndAddsNewSites()
        {
            string a = "tree" + Guid.NewGuid().ToString("N"), b = a + "b";
            FolderNode fa = FolderNode.Load(AppPaths.SettingFolder).CreateChild(a);
            FolderNode fb = fa.CreateChild(b);
            fb.Settings.Data.UsesParentSetting_AutoStart = false;
            fb.Settings.Data.BootAutoStart = true;
            fb.Settings.Save();
            try
            {
                var root = new SiteNode(FolderNode.Load(AppPaths.SettingFolder));
                root.Restore(null);
                SiteNode na = root.Children.Single(n => n.Site.FilterSettings.Name == a);
                SiteNode nb = na.Children.Single();
                Assert.Equal(b, nb.Site.FilterSettings.Name);
                for (int i = 0; i < 50 && !root.Connections.IsConnected(nb.Site); i++)
                    Thread.Sleep(100);
                Assert.True(root.Connections.IsConnected(nb.Site));
                Assert.False(root.Connections.IsConnected(na.Site));
                Assert.Same(root, nb.Root);

                na.AddNew(PriorityKind.Normal);
                SiteNode added = na.Children.Single(n => n != nb);
                string name = added.Site.FilterSettings.Name;
                Assert.Equal(a, FolderNode.Load(AppPaths.SettingFolder).ChildNodes.Single(n => n.Directory.Name == a).ChildNodes.Single(n => n.Directory.Name == name).Settings.ParentFolderName);
                Directory.Delete(Path.Combine(AppPaths.SettingFolder.FullName, name), true);
            }
            finally
            {
                fb.Directory.Delete(true);
                fa.Directory.Delete(true);
            }
        }
    }
}
