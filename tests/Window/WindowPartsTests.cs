using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App;
using App.DragDrop;
using App.Settings2;
using App.TreeItems;
using Binding;
using Core;
using Icons2;
using Layout;
using MenuIcons;
using Model;
using Models;
using Settings3;
using Xunit;

namespace Tests.Window
{
    [Collection("SettingFolder")]
    public class WindowPartsTests
    {
        public WindowPartsTests()
        {
            Repository.SeedRegistry();
        }

        static void Raise(Control control, string method, EventArgs e)
        {
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        static object Field(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        [Fact]
        public void SiteTreeShowsSitesWithCountsAndDroppingASiteMovesItsFolder()
        {
            string a = "win" + Guid.NewGuid().ToString("N"), b = a + "b";
            FolderNode.Load(AppPaths.SettingFolder).CreateChild(a);
            FolderNode.Load(AppPaths.SettingFolder).CreateChild(b);
            try
            {
                var root = new SiteNode(FolderNode.Load(AppPaths.SettingFolder));
                using (var form = new Form { ClientSize = new Size(300, 400) })
                {
                    var tree = new NodeTreeView { Dock = DockStyle.Fill };
                    form.Controls.Add(tree);
                    form.Show();
                    tree.RootNode = root;
                    root.Restore(null);
                    Application.DoEvents();
                    var top = (ItemNode)tree.Nodes[0];
                    Assert.StartsWith("全体 (0/0)", top.Text);
                    ItemNode na = top.Nodes.Cast<ItemNode>().Single(n => n.Text == a + " (0/0)");
                    ItemNode nb = top.Nodes.Cast<ItemNode>().Single(n => n.Text == b + " (0/0)");
                    Assert.Equal(1, na.ImageIndex);

                    DownloadManager selected = null;
                    tree.NodeSelected += (s, e) => selected = e.Manager;
                    ((TreeView)tree).SelectedNode = nb;
                    Assert.Same(nb.Entry, tree.SelectedNode);
                    Assert.Same(nb.Entry.Site, selected);

                    ((TreeDragHandler)Field(tree, "_dragHandler")).OnDragStarted(DragDropEffects.Move, "ImageGeter.SiteNode");
                    var data = new DataObject();
                    data.SetData("ImageGeter.SiteNode", nb.Entry);
                    data.SetData("DragControl", tree);
                    Point p = tree.PointToScreen(new Point(na.Bounds.X + 5, na.Bounds.Y + na.Bounds.Height / 2));
                    var drag = new DragEventArgs(data, 1, p.X, p.Y, DragDropEffects.Move, DragDropEffects.None);
                    Raise(tree, "OnDragEnter", drag);
                    Raise(tree, "OnDragOver", drag);
                    Assert.Equal(DragDropEffects.Move, drag.Effect);
                    Raise(tree, "OnDragDrop", drag);

                    Assert.DoesNotContain(top.Nodes.Cast<ItemNode>(), n => n.Entry == nb.Entry);
                    Assert.Same(nb.Entry, ((ItemNode)na.Nodes[0]).Entry);
                    na.UpdateDisplay();
                    Assert.Equal(7, na.ImageIndex);
                    Assert.Equal(a, FolderNode.Load(AppPaths.SettingFolder).ChildNodes.Single(n => n.Directory.Name == a).ChildNodes.Single().Settings.ParentFolderName);
                }
            }
            finally
            {
                Directory.Delete(Path.Combine(AppPaths.SettingFolder.FullName, a), true);
                Directory.Delete(Path.Combine(AppPaths.SettingFolder.FullName, b), true);
            }
        }

        static SplitPanel NewSplitPanel(Form form)
        {
            var panel = new SplitPanel { Name = "Split", Dock = DockStyle.Fill };
            panel.Sidebar = new Panel();
            panel.SidebarDock = DockStyle.Left;
            panel.Content = new Panel();
            form.Controls.Add(panel);
            form.Show();
            return panel;
        }

        [Fact]
        public void SplitPanelHidesItsSidebarOrContentAndKeepsItsLayout()
        {
            string file = Path.GetTempFileName();
            using (var form = new Form { ClientSize = new Size(400, 300) })
            {
                SplitPanel panel = NewSplitPanel(form);
                panel.SplitDistance = 120;
                Assert.Equal(120, panel.Sidebar.Width);
                Assert.True(panel.Sidebar.Visible && panel.Content.Visible);
                panel.SidebarVisible = false;
                Assert.False(panel.Sidebar.Visible);
                panel.Expanded = false;
                Assert.True(panel.SidebarVisible && panel.Sidebar.Visible);
                Assert.Equal(DockStyle.Fill, panel.Sidebar.Dock);
                Assert.False(panel.Content.Visible);
                panel.SidebarVisible = false;
                Assert.True(panel.Expanded && panel.Content.Visible);
                panel.SplitDistance = 150;
                var binder = new ControlBinder(new IniFile(file), "MainWindow");
                binder.Bind(panel);
                binder.Save();
            }
            using (var form = new Form { ClientSize = new Size(400, 300) })
            {
                SplitPanel panel = NewSplitPanel(form);
                var binder = new ControlBinder(new IniFile(file), "MainWindow");
                binder.Bind(panel);
                binder.Apply();
                Assert.Equal(150, panel.SplitDistance);
                Assert.False(panel.Sidebar.Visible);
                panel.SidebarVisible = true;
                Assert.Equal(150, panel.Sidebar.Width);
            }
            File.Delete(file);
        }

        [Fact]
        public void SplitPanelContentCanBeTakenAway()
        {
            using (var form = new Form())
            {
                SplitPanel panel = NewSplitPanel(form);
                panel.Content = null;
                Assert.Null(panel.Content);
            }
        }

        static ConnectionCountHost Host(ToolStrip strip, string name)
        {
            return (ConnectionCountHost)strip.Items[name];
        }

        [Fact]
        public void ToolbarsSetTotalConnectionsBandwidthAndTheSiteConnectionCount()
        {
            int connections = Core.AppContext.Settings.MaxConnections, bandwidth = Core.AppContext.Settings.BandwidthLimit;
            var total = new ConnectionSettingsPanel { Groups = new ToolStripGroup[0] };
            // 数値の欄は上下ボタンと重ならない(Mono で右寄せの数字が隠れない)
            NumericUpDown box = Host(total, "_LoadLimiter").NumericControl;
            Assert.True(box.Controls.Cast<Control>().Sum(c => c.Width) <= box.ClientSize.Width);
            Host(total, "_ConnectionCount").Value = 7;
            Host(total, "_LoadLimiter").Value = 3;
            Assert.Equal(7, Core.AppContext.Settings.MaxConnections);
            Assert.Equal(3, Core.AppContext.Settings.BandwidthLimit);
            Core.AppContext.Settings.MaxConnections = connections;
            Core.AppContext.Settings.BandwidthLimit = bandwidth;

            string name = "win" + Guid.NewGuid().ToString("N");
            FolderNode folder = FolderNode.Load(AppPaths.SettingFolder).CreateChild(name);
            try
            {
                var strip = new ConnectionToolStrip { Groups = new ToolStripGroup[0] };
                Assert.False(Host(strip, "_ConnectionCount").Enabled);
                strip.CurrentSite = new DownloadManager(folder.Settings);
                Assert.Equal(256m, Host(strip, "_ConnectionCount").Value);
                Host(strip, "_ConnectionCount").Value = 5;
                ((ToolStripButton)strip.Items["_ConnectionLimiter"]).PerformClick();
                DownloadSettings saved = FolderNode.Load(AppPaths.SettingFolder).ChildNodes.Single(n => n.Directory.Name == name).Settings.Data;
                Assert.Equal(5, saved.MaxConnectionCount);
                Assert.True(saved.ConnectionCountLimiter);
                // 親の設定を使うサイトでも、変えた値がそのサイトの取得に効く
                Assert.True(strip.CurrentSite.FilterSettings.ConnectionCountLimiter && strip.CurrentSite.FilterSettings.MaxConnectionCount == 5);
            }
            finally
            {
                folder.Directory.Delete(true);
            }
        }

        [Fact]
        public void TrayHostMinimizesToTheTrayAndRestoresAndGuardRefusesASecondInstance()
        {
            bool inTray = Core.AppContext.Settings.InTaskTryEnable;
            using (var form = new Form())
            using (var tray = new TrayHost { OwnerForm = form })
            {
                // no window manager under Xvfb: the minimized state is set before the window exists
                form.WindowState = FormWindowState.Minimized;
                Core.AppContext.Settings.InTaskTryEnable = false;
                Raise(form, "OnResize", EventArgs.Empty);
                Assert.False(((NotifyIcon)Field(tray, "notifyIcon")).Visible);
                Core.AppContext.Settings.InTaskTryEnable = true;
                Raise(form, "OnResize", EventArgs.Empty);
                Assert.False(form.Visible);
                Assert.True(((NotifyIcon)Field(tray, "notifyIcon")).Visible);
                tray.GetType().GetMethod("OnNotifyIconDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tray, new object[] { null, EventArgs.Empty });
                Assert.True(form.Visible);
                Assert.Equal(FormWindowState.Normal, form.WindowState);
                Assert.False(((NotifyIcon)Field(tray, "notifyIcon")).Visible);
            }
            Core.AppContext.Settings.InTaskTryEnable = inTray;

            var first = new SingleInstanceGuard();
            Assert.True(first.IsFirstInstance);
            Assert.False(new SingleInstanceGuard().IsFirstInstance);
            first.Release();
            var again = new SingleInstanceGuard();
            Assert.True(again.IsFirstInstance);
            again.Release();
        }
    }
}
