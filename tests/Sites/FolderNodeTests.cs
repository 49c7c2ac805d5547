using System;
using System.IO;
using System.Linq;
using Model;
using Xunit;

namespace Tests.Sites
{
    public class FolderNodeTests : IDisposable
    {
        readonly DirectoryInfo _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fn" + Guid.NewGuid().ToString("N")));

        public void Dispose() => _Dir.Delete(true);

        static string[] Names(FolderNode node) => node.ChildNodes.Select(c => c.Directory.Name).ToArray();

        void Site(string name, string ini)
        {
            Directory.CreateDirectory(Path.Combine(_Dir.FullName, name));
            File.WriteAllText(Path.Combine(_Dir.FullName, name, "DownLoadSetting.ini"), "[DownLoad]\r\n" + ini);
        }

        [Fact]
        public void SettingTreeOnDiskLoadsByParentFolderName()
        {
            File.WriteAllText(Path.Combine(_Dir.FullName, "DownLoadSetting.ini"), "[DownLoad]\r\nLinkCount=5\r\n");
            Site("b", "ParentFolderName=a\r\nLinkCount=3\r\n");
            Site("a", "UsesParentSetting_LinkCount=True\r\n");
            Site("c", "ParentFolderName=gone\r\n");
            Directory.CreateDirectory(Path.Combine(_Dir.FullName, "notasite"));
            FolderNode root = FolderNode.Load(_Dir);
            Assert.True(root.IsRoot);
            Assert.Equal(new[] { "a", "c" }, Names(root));
            FolderNode a = root.ChildNodes[0];
            Assert.Equal(new[] { "b" }, Names(a));
            Assert.Equal(3, a.ChildNodes[0].Settings.Data.LinkCount);
            Assert.Equal(5, a.ChildNodes[0].Settings.LinkCount);
            Assert.Equal(4, root.AllSettings.Length);
        }

        [Fact]
        public void AddRenameMoveAndDeleteKeepTheDiskInStep()
        {
            FolderNode root = FolderNode.Load(_Dir);
            FolderNode a = root.CreateChild("a");
            FolderNode b = a.CreateChild("b");
            FolderNode c = root.CreateChild("c");
            Assert.True(File.Exists(Path.Combine(_Dir.FullName, "b", "DownLoadSetting.ini")));
            a.Rename("x");
            Assert.False(Directory.Exists(Path.Combine(_Dir.FullName, "a")));
            Assert.Equal(new[] { "b" }, Names(FolderNode.Load(_Dir).ChildNodes.Single(n => n.Directory.Name == "x")));
            b.MoveTo(c);
            Assert.Empty(a.ChildNodes);
            FolderNode again = FolderNode.Load(_Dir);
            Assert.Equal(new[] { "c", "x" }, Names(again));
            Assert.Equal(new[] { "b" }, Names(again.ChildNodes[0]));
            Assert.False(c.Delete());
            Assert.True(b.Delete());
            Assert.True(c.Delete());
            Assert.Equal(new[] { "x" }, Names(root));
            Assert.Equal(new[] { "x" }, Names(FolderNode.Load(_Dir)));
        }
    }
}
