using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Downloads;
using App.Settings2;
using Model;
using Models;
using Tabs2;
using Urls;
using Xunit;

namespace Tests.Thumbnails
{
    public class ThumbnailTests
    {
        // 保存済みの画像 count 枚を持つサイトを、ページ数 capacity のサムネイルタブに表示する
        static void WithGallery(int count, int capacity, Action<TabPanel, FileContextMenu, string> test, string name = "img")
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            int saved = Core.AppContext.Settings.InitialViewCapacity;
            var form = new Form { Size = new Size(640, 480) };
            try
            {
                NodeSettings settings = FolderNode.Load(new DirectoryInfo(dir)).Settings;
                settings.Data.SiteUrl = new string[0];
                var site = new DownloadManager(settings);
                site.Initialize();
                string[] urls = new string[count];
                for (int i = 0; i < count; i++)
                {
                    string path = Path.Combine(dir, name + i + ".png");
                    using (var bmp = new Bitmap(10 + i, 10 + i))
                        bmp.Save(path);
                    urls[i] = "http://127.0.0.1:9/img" + i + ".png";
                    site.Store.GetOrAdd(new UrlInfo(urls[i]), out QueueEntry entry);
                    entry.SavedFile = new FileInfo(path);
                }
                site.AddUrls(urls);
                foreach (UrlEntry2 item in site.ItemsSnapshot)
                    item.State = UrlEntry2.StateFlags.Removed;

                Core.AppContext.Settings.InitialViewCapacity = capacity;
                var tabs = new TabPanel { Dock = DockStyle.Fill };
                var menu = new FileContextMenu();
                tabs.ContextMenuItem = menu;
                var strip = new MenuStrip();
                strip.Items.Add(menu);
                form.Controls.AddRange(new Control[] { tabs, strip });
                form.Show();
                tabs.Manager = site;
                tabs.RefreshPages();
                test(tabs, menu, dir);
            }
            finally
            {
                Core.AppContext.Settings.InitialViewCapacity = saved;
                form.Dispose();
                Directory.Delete(dir, true);
            }
        }

        static GalleryPanel Page(TabPanel tabs, int i) => ((ResultTab)tabs.TabPages[i]).ContentPanel;

        static ThumbnailPanel[] Cells(GalleryPanel view) => view.Controls.Cast<ThumbnailPanel>().ToArray();

        static string[] Names(GalleryPanel view) => Cells(view).Select(c => c.Item.LocalFile.Name).ToArray();

        // X11 のキーボード状態に Shift / Ctrl を押したことにして、アイテムをクリックする
        static void Click(ThumbnailPanel cell, Keys modifiers)
        {
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var keys = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
            keys[0x10] = (byte)((modifiers & Keys.Shift) != 0 ? 0x80 : 0);
            keys[0x11] = (byte)((modifiers & Keys.Control) != 0 ? 0x80 : 0);
            var e = new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0);
            try
            {
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cell, new object[] { e });
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cell, new object[] { e });
            }
            finally
            {
                keys[0x10] = keys[0x11] = 0;
            }
        }

        static ToolStripItem MenuItem(FileContextMenu menu, string text)
        {
            menu.ShowDropDown();
            menu.HideDropDown();
            return menu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith(text));
        }

        [Fact]
        public void FileMenuShowsAndRunsItsItemsInTheMainMenuAndEachRightClickMenuInAnyOrder()
        {
            WithGallery(2, 10, (tabs, menu, dir) =>
            {
                ThumbnailPanel[] cells = Cells(Page(tabs, 0));
                foreach (ToolStrip strip in new ToolStrip[] { menu.DropDown, cells[0].ContextMenuStrip, menu.DropDown, cells[1].ContextMenuStrip, cells[0].ContextMenuStrip })
                {
                    Click(cells[0], Keys.None);
                    if (strip is ContextMenuStrip context)
                        context.Show(cells[0], Point.Empty);
                    else
                        menu.ShowDropDown();
                    ToolStripItem all = strip.Items.Cast<ToolStripItem>().Single(i => i.Text.StartsWith("全て選択"));
                    Assert.True(all.Visible);
                    all.PerformClick();
                    Assert.All(cells, c => Assert.True(c.Selected));
                    ((ToolStripDropDown)strip).Close();
                }
            });
        }

        [Fact]
        public void PagesHoldTheCapacityAndFollowTheSortOrder()
        {
            WithGallery(5, 2, (tabs, menu, dir) =>
            {
                Assert.Equal(3, tabs.PageCount);
                Assert.Equal(new[] { "1 - 2", "3 - 4", "5 - 6" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal(2, Cells(Page(tabs, 0)).Length);

                // ファイル名順・降順: 最初のページは最後の2枚になる
                var sort = (ToolStripMenuItem)MenuItem(menu, "並び替え");
                sort.DropDownItems[2].PerformClick();
                Assert.Equal(new[] { "img0.png", "img1.png" }, Names(Page(tabs, 0)));
                sort.DropDownItems.Cast<ToolStripItem>().Last().PerformClick();
                tabs.RefreshPages();
                Assert.Equal(new[] { "img4.png", "img3.png" }, Names(Page(tabs, 0)));

                // 前後のページに移る
                tabs.SelectLastTab();
                Assert.Equal(2, tabs.SelectedIndex);
                Assert.Equal("img0.png", tabs.GetSelectedItem().Item.LocalFile.Name);
                tabs.SelectPrevious();
                Assert.Equal(1, tabs.SelectedIndex);
                Assert.Equal("img1.png", tabs.GetSelectedItem().Item.LocalFile.Name);
                tabs.SelectFirstTab();
                Assert.Equal(0, tabs.SelectedIndex);
            });
        }

        [Fact]
        public void ClickShiftCtrlAndSelectAll()
        {
            WithGallery(5, 10, (tabs, menu, dir) =>
            {
                ThumbnailPanel[] cells = Cells(Page(tabs, 0));
                ThumbnailPanel picked = null;
                tabs.SelectionChanged += (s, e) => picked = e.Item;
                Click(cells[1], Keys.None);
                Assert.Same(cells[1], picked);
                Click(cells[3], Keys.Shift);
                Assert.Equal(new[] { false, true, true, true, false }, cells.Select(c => c.Selected));
                Click(cells[2], Keys.Control);
                Click(cells[4], Keys.Control);
                Assert.Equal(new[] { false, true, false, true, true }, cells.Select(c => c.Selected));
                Assert.Equal(3, Page(tabs, 0).GetSelectedItems().Length);
                Click(cells[0], Keys.None);
                Assert.Equal(new[] { true, false, false, false, false }, cells.Select(c => c.Selected));

                MenuItem(menu, "全て選択").PerformClick();
                Assert.All(cells, c => Assert.True(c.Selected));
            });
        }

        [Fact]
        public void ViewOpensTheSelectedFilesBeforeAnyRightClick()
        {
            WithGallery(3, 10, (tabs, menu, dir) =>
            {
                string viewer = Path.Combine(dir, "viewer.sh"), log = Path.Combine(dir, "viewer.log");
                File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" >> " + log + "\n");
                System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
                bool useDefault = Core.AppContext.Settings.UseDefaultAltBrowser;
                Core.AppContext.Settings.UseDefaultAltBrowser = false;
                Core.AppContext.Settings.AltBrowserPath = viewer;
                ThumbnailPanel[] cells = Cells(Page(tabs, 0));
                Click(cells[0], Keys.None);
                Click(cells[2], Keys.Control);
                MenuItem(menu, "ファイルを表示").PerformClick();
                Core.AppContext.Settings.UseDefaultAltBrowser = useDefault;
                for (int i = 0; i < 50 && !(File.Exists(log) && File.ReadAllLines(log).Length == 2); i++)
                    System.Threading.Thread.Sleep(100);
                Assert.Equal(new[] { cells[0], cells[2] }.Select(c => c.Item.LocalFile.FullName), File.ReadAllLines(log).OrderBy(l => l));
            });
        }

        [Fact]
        public void CopyPutsFilesOnTheClipboardAndDeleteKeepsLockedItems()
        {
            WithGallery(4, 10, (tabs, menu, dir) =>
            {
                ThumbnailPanel[] cells = Cells(Page(tabs, 0));
                Click(cells[0], Keys.None);
                Click(cells[2], Keys.Shift);
                menu.HandleKeyDown(new KeyEventArgs(Keys.Control | Keys.C));
                Assert.Equal(cells.Take(3).Select(c => c.Item.LocalFile.FullName), Clipboard.GetFileDropList().Cast<string>());

                // Mono のクリップボードは画像を読み返せないので、画像が置かれたことだけを見る
                Assert.False(Clipboard.ContainsImage());
                Click(cells[1], Keys.None);
                MenuItem(menu, "画像のコピー").PerformClick();
                Assert.True(Clipboard.ContainsImage());
                MenuItem(menu, "ファイルロック(").PerformClick();
                Assert.True(cells[1].Item.Selected);

                // ロックした img1 は残り、ほかは消える。ごみ箱の設定ならごみ箱に移る
                string trash = Path.Combine(dir, "trash");
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", trash);
                Core.AppContext.Settings.DeleteToGarbageBox = true;
                Click(cells[0], Keys.None);
                Click(cells[2], Keys.Shift);
                menu.HandleKeyDown(new KeyEventArgs(Keys.Delete));
                Assert.Equal(new[] { false, true, false, true }, cells.Select(c => File.Exists(c.Item.LocalFile.FullName)));
                Assert.True(File.Exists(Path.Combine(trash, "Trash", "files", "img0.png")));
                Assert.Equal(UrlEntry2.StateFlags.Deleted, cells[0].Item.State);

                Core.AppContext.Settings.DeleteToGarbageBox = false;
                MenuItem(menu, "全て選択").PerformClick();
                menu.HandleKeyDown(new KeyEventArgs(Keys.Control | Keys.D));
                Assert.Equal(new[] { false, true, false, false }, cells.Select(c => File.Exists(c.Item.LocalFile.FullName)));
                Assert.False(File.Exists(Path.Combine(trash, "Trash", "files", "img3.png")));
                Core.AppContext.Settings.DeleteToGarbageBox = true;
            });
        }

        [Fact]
        public void DeleteMovesFilesNamedOutsideTheSystemCodePageToTheTrash()
        {
            WithGallery(40, 50, (tabs, menu, dir) =>
            {
                string trash = Path.Combine(dir, "trash"), saved = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", trash);
                Core.AppContext.Settings.DeleteToGarbageBox = true;
                MenuItem(menu, "全て選択").PerformClick();
                menu.HandleKeyDown(new KeyEventArgs(Keys.Delete));
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved);
                Assert.Equal(40, Directory.GetFiles(Path.Combine(trash, "Trash", "files"), "Größe😀*.png").Length);
            }, "Größe😀");
        }

        [Fact]
        public void AFileWithoutExtensionThatIsNoImageGetsAnIcon()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            File.WriteAllText(path, "no image");
            try
            {
                var entry = new QueueEntry(new UrlInfo("http://127.0.0.1:9/noext"), DateTime.Now, 8, Size.Empty, QueueEntry.EntryKind.Primary, 0, new FileInfo(path));
                var cell = new ThumbnailPanel(new UrlEntry2(entry, null) { State = UrlEntry2.StateFlags.Removed }, new FileContextMenu(), new ToolTip());
                cell.LoadThumbnail();
                Assert.NotNull(typeof(ThumbnailPanel).GetField("thumbnail", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cell));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ADisposedGalleryReleasesItsTooltipAndResizeTimer()
        {
            var view = new GalleryPanel(0, 10, new FileContextMenu()) { Size = new Size(100, 100) };
            int disposed = 0;
            foreach (string name in new[] { "_ViewTooltip", "_ResizingTimer" })
                ((System.ComponentModel.Component)typeof(GalleryPanel).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view)).Disposed += (s, e) => disposed++;
            view.Dispose();
            Assert.Equal(2, disposed);
        }
    }
}
