using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using App.Browser;
using App.Controls;
using App.Settings2;
using App.TreeItems;
using Core;
using Icons2;
using ListItems;
using Model;
using Models;
using Tests.SiteDialog;
using Xunit;

namespace Tests.MainWindow
{
    [Collection("SettingFolder")]
    public class MainWindowTests
    {
        public MainWindowTests()
        {
            Repository.SeedRegistry();
        }

        static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        static bool Pump(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(30);
            }
            return done();
        }

        // 窓を開いて test を行い、必ず閉じる(サイトの木は他のテストが消したフォルダを持たないよう読み直す)
        static void WithWindow(Action<MainForm> test)
        {
            typeof(FolderNode).GetField("root", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var form = new MainForm();
            try
            {
                form.Show();
                var tree = Field<NodeTreeView>(form, "siteTreeView");
                Assert.True(Pump(() => tree.Nodes[0].Nodes.Count == FolderNode.RootInstance.ChildNodes.Count));
                test(form);
            }
            finally
            {
                form.Close();
                Assert.True(Pump(() => form.IsDisposed));
            }
        }

        static void Click(ToolStripMenuItem menu, string text)
        {
            menu.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == text).PerformClick();
        }

        [Fact]
        public void WindowOpensWithItsPartsAndClosingSavesSettingsAndLayout()
        {
            string layout = Path.Combine(AppPaths.AppDataFolder.FullName, "window.ini");
            string settings = Path.Combine(AppPaths.AppDataFolder.FullName, "ImageGeter.ini");
            File.Delete(layout);
            DateTime start = DateTime.Now.AddSeconds(-2);
            WithWindow(form =>
            {
                var menu = Field<MenuStrip>(form, "mainMenu");
                Assert.Equal(new[] { "サイト(&S)", "URL(&U)", "サムネイル(&T)", "ウィンドウ(&W)", "オプション(&O)", "ヘルプ(&H)" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
                var panel = Field<ToolStripContainer>(form, "toolStripContainer").TopToolStripPanel;
                Assert.Equal(6, panel.Controls.Count);
                Assert.Equal(0, menu.Top);
                foreach (Control strip in panel.Controls)
                {
                    Assert.True(strip.Bottom <= panel.Height, strip.Name + " is cut off");
                    Assert.DoesNotContain(panel.Controls.Cast<Control>(), other => other != strip && other.Bounds.IntersectsWith(strip.Bounds));
                }
                Assert.True(Field<App.Settings2.ConnectionToolStrip>(form, "siteConnectToolBar").Items.OfType<MenuIcons.ConnectionCountHost>().Single().Control.Width >= 50);
                Assert.Equal(FolderNode.Load(AppPaths.SettingFolder).ChildNodes.Count, Field<NodeTreeView>(form, "siteTreeView").Nodes[0].Nodes.Count);
                Assert.True(Field<RecordListView>(form, "urls").Visible && Field<Tabs2.TabPanel>(form, "thumbnailTab").Visible);
                Assert.True(Field<ConnectionStatusBar>(form, "totalStatus").Panels.Count > 6 && Field<ConnectionStatusBar>(form, "siteStatus").Panels.Count > 6);
            });
            Assert.Contains("MainForm_Bounds", File.ReadAllText(layout));
            Assert.True(File.GetLastWriteTime(settings) >= start);
        }

        [Fact]
        public void OpeningTheWindowStartsTheConnectionsAndClosingStopsThem()
        {
            SiteNode root = null;
            WithWindow(form =>
            {
                root = Field<NodeTreeView>(form, "siteTreeView").RootNode;
                Assert.False(root.Connections.IsStopped);
            });
            Assert.True(root.Connections.IsStopped);
        }

        [Fact]
        public void WindowMenuHidesTheUrlListAndTheLayoutIsKeptAfterARestart()
        {
            FolderNode parent = FolderNode.Load(AppPaths.SettingFolder).CreateChild("hid" + Guid.NewGuid().ToString("N"));
            parent.CreateChild(parent.Directory.Name + "b");
            try
            {
                WithWindow(form =>
                {
                    var layout = Field<LayoutMenuItem>(form, "layoutMenu");
                    Assert.True(layout.State.SiteListVisible && layout.State.UrlListVisible);
                    Click(layout, "URL一覧(&U)");
                    Click(layout, "サイト一覧(&S)");
                    Assert.False(layout.State.UrlListVisible || Field<RecordListView>(form, "urls").Visible);
                });
                WithWindow(form =>
                {
                    var layout = Field<LayoutMenuItem>(form, "layoutMenu");
                    Assert.False(layout.State.UrlListVisible || layout.State.SiteListVisible || Field<RecordListView>(form, "urls").Visible);
                    Click(layout, "URL一覧(&U)");
                    Click(layout, "サイト一覧(&S)");
                    Assert.True(layout.State.UrlListVisible && Field<RecordListView>(form, "urls").Visible);
                    // 隠れて始まった木も子サイトまで窓のスレッドのもの
                    var tree = Field<NodeTreeView>(form, "siteTreeView");
                    Assert.True(Pump(() => tree.Nodes[0].Nodes.Cast<ItemNode>().Single(n => n.Entry.Folder.Directory.Name == parent.Directory.Name).Nodes.Count == 1));
                    Assert.True(tree.Visible && !tree.InvokeRequired);
                });
            }
            finally
            {
                Directory.Delete(parent.Directory.FullName + "b", true);
                parent.Directory.Delete(true);
            }
        }

        [Fact]
        public void SiteMenuAddsASiteAndConnectsItImagesAreSavedAndShownAsThumbnails()
        {
            var ms = new MemoryStream();
            using (var bmp = new Bitmap(400, 300))
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
            byte[] page = Encoding.ASCII.GetBytes("<html><body><img src=\"a.jpg\"><a href=\"b.jpg\">b</a></body></html>");
            string save = Path.Combine(Path.GetTempPath(), "mainwin" + Guid.NewGuid().ToString("N"));
            using (var server = new Tests.Http.TestServer(request => request.Split(' ')[1].EndsWith(".jpg")
                ? Tests.Http.TestServer.Response("200 OK", "Content-Type: image/jpeg\r\n", ms.ToArray())
                : Tests.Http.TestServer.Response("200 OK", "Content-Type: text/html\r\n", page)))
            {
                SiteNode site = null;
                try
                {
                    WithWindow(form =>
                    {
                        var tree = Field<NodeTreeView>(form, "siteTreeView");
                        var menu = Field<SiteMenuItem>(form, "siteMenu");
                        ((TreeView)tree).SelectedNode = tree.Nodes[0];
                        typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, tree.Height - 5, 0) });
                        Assert.False(menu.ToolStripItems.Last().Enabled);
                        string name = "add" + Guid.NewGuid().ToString("N"), folder = null;
                        SiteDialogTests.Answer<SiteSettingsPanel>(d =>
                        {
                            SiteDialogTests.Find<TextBox>(d, "projNameTxb").Text = name;
                            TextBox box = SiteDialogTests.Find<TextBox>(d, "_ancestorFolderTxb");
                            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
                            folder = box.Text;
                            SiteDialogTests.Answer<StringInputDialog>(f => { f.Controls.Find("_NewString", true)[0].Text = server.Url("/"); SiteDialogTests.Find<Button>(f, "_OK").PerformClick(); });
                            SiteDialogTests.Find<Button>(d, "_AddString").PerformClick();
                            SiteDialogTests.Find<Button>(d, "_OK").PerformClick();
                        });
                        Click(menu, "サイト追加(&N)");
                        site = tree.RootNode.Children.Last();
                        Assert.Equal(name, Path.GetFileName(folder));
                        DownloadSettings data = site.Folder.Settings.Data;
                        data.UsesParentSetting_SaveFile = data.UsesParentSetting_SaveFolder = data.UsesParentSetting_SaveImage = false;
                        data.DataSizeMinValue = 0;
                        data.SavePathBase = save;
                        ((TreeView)tree).SelectedNode = tree.Nodes[0].Nodes.Cast<ItemNode>().Single(n => n.Entry == site);
                        Click(menu, "サイト接続(&C)");
                        Assert.True(site.Connections.IsConnected(site.Site));
                        Assert.True(Pump(() => Directory.Exists(save) && Directory.GetFiles(save, "*.jpg", SearchOption.AllDirectories).Length == 2));
                        var tabs = Field<Tabs2.TabPanel>(form, "thumbnailTab");
                        Assert.True(Pump(() => tabs.TabPages.Count > 0 && ((Tabs2.ResultTab)tabs.TabPages[0]).ContentPanel.Controls.Count == 2));
                        Assert.Contains("2", Field<ConnectionStatusBar>(form, "siteStatus").Panels.Cast<StatusBarPanel>().Select(p => p.Text.Trim()));
                        Click(menu, "全て停止(&Q)");
                        Assert.False(site.Connections.IsConnected(site.Site));
                        SiteDialogTests.Answer<SiteSettingsPanel>(d => SiteDialogTests.Find<Button>(d, "_OK").PerformClick());
                        Click(menu, "サイトの設定(&P)...");
                        Assert.False(site.Site.HasActiveItems);
                    });
                }
                finally
                {
                    if (site != null)
                        site.Folder.Delete();
                    if (Directory.Exists(save))
                        Directory.Delete(save, true);
                }
            }
        }

        [Fact]
        public void CommandFileInCmdBecomesASiteInTheTree()
        {
            string name = "igc" + Guid.NewGuid().ToString("N");
            for (int i = 0; i < 10; i++)
                FolderNode.Load(AppPaths.SettingFolder).CreateChild(name + i);
            File.WriteAllText(Path.Combine(AppPaths.CmdFolder.FullName, name + "boot.igc"), "[DownLoad]\r\nBootAutoStart=True\r\n");
            try
            {
                WithWindow(form =>
                {
                    var tree = Field<NodeTreeView>(form, "siteTreeView");
                    SiteNode boot = tree.RootNode.Children.Single(n => n.Site.FilterSettings.Name == name + "boot");	// 起動前からの igc も一度だけ木に入り、ファイルのとおり始まる
                    Assert.True(boot.Connections.IsConnected(boot.Site));
                    File.WriteAllText(Path.Combine(AppPaths.CmdFolder.FullName, name + ".tmp"), "[DownLoad]\r\nBootAutoStart=False\r\n");
                    File.Move(Path.Combine(AppPaths.CmdFolder.FullName, name + ".tmp"), Path.Combine(AppPaths.CmdFolder.FullName, name + ".igc"));
                    Assert.True(Pump(() => tree.Nodes[0].Nodes.Cast<ItemNode>().Any(n => n.Entry.Site.FilterSettings.Name == name)));
                    Assert.False(File.Exists(Path.Combine(AppPaths.CmdFolder.FullName, name + ".igc")));
                });
            }
            finally
            {
                foreach (FolderNode site in FolderNode.RootInstance.ChildNodes.Where(n => n.Directory.Name.StartsWith(name)).ToArray())
                    site.Delete();
            }
        }
    }
}
