using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Downloads;
using App.Settings2;
using Binding;
using Core;
using Model;
using Models;
using Preview;
using Settings3;
using Tabs2;
using Urls;
using Xunit;
using AppContext = Core.AppContext;

namespace Tests.Preview
{
    public class PreviewTests : IDisposable
    {
        readonly string _Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose() => Directory.Delete(_Dir, true);

        static PreviewTests()
        {
            Repository.SeedRegistry();
        }

        FileInfo Image(string name, int width, int height)
        {
            string path = Path.Combine(_Dir, name);
            using (var bmp = new Bitmap(width, height))
                bmp.Save(path, name.EndsWith(".jpg") ? System.Drawing.Imaging.ImageFormat.Jpeg : System.Drawing.Imaging.ImageFormat.Png);
            return new FileInfo(path);
        }

        ThumbnailPanel Item(string name, int width, int height)
        {
            var entry = new QueueEntry(new UrlInfo("http://127.0.0.1:9/" + name), DateTime.Now, 0, new Size(width, height), QueueEntry.EntryKind.Primary, 0, Image(name, width, height));
            return new ThumbnailPanel(new UrlEntry2(entry, null), new FileContextMenu(), new ToolTip());
        }

        static PreviewPanel ShowPanel(Form form)
        {
            var panel = new PreviewPanel { Dock = DockStyle.Fill };
            form.ClientSize = new Size(400, 300);
            form.Controls.Add(panel);
            ((ControlBinder.ILayoutItem)panel).ReadSettings(null);
            form.Show();
            return panel;
        }

        static ToolStripButton Button(Control panel, string text) =>
            panel.Controls.OfType<PreviewToolStrip>().Single().Items.OfType<ToolStripButton>().Single(i => i.Text == text);

        static PictureBox Box(PreviewPanel panel) => panel.Controls.OfType<Panel>().Single().Controls.OfType<PictureBox>().Single();

        [Fact]
        public void PreviewFitsALargeImageAndShowsASmallOneAsIs()
        {
            new PreviewOptions(AppContext.AppSettingsStore) { AutoSizeChangeBig = false, AutoSizeChangeSmall = true }.Save();
            using (var form = new Form())
            {
                PreviewPanel panel = ShowPanel(form);
                Panel view = panel.Controls.OfType<Panel>().Single();
                PictureBox box = Box(panel);
                StatusBar status = panel.Controls.OfType<StatusBar>().Single();

                panel.Preview(Item("large.png", 2000, 1000));
                Assert.True(box.Visible);
                Assert.Equal(new Size(2000, 1000), box.Image.Size);
                Assert.True(box.Width <= view.Width && box.Height <= view.Height);
                Assert.Equal(2.0, box.Width / (double)box.Height, 1);
                Assert.Equal("large.png", status.Panels[0].Text);

                panel.Preview(Item("small.png", 40, 30));
                Assert.Equal(new Size(40, 30), box.Size);
                Assert.Equal("40 × 30", status.Panels[1].Text);

                File.WriteAllText(Path.Combine(_Dir, "small.png"), "not an image");
                panel.Preview(panel.CurrentItem);
                Assert.False(box.Visible);
                panel.ClearPreview();
                Assert.Null(box.Image);
            }
        }

        [Fact]
        public void ATallJpegShowsOnTheScreenAtItsOwnSize()
        {
            new PreviewOptions(AppContext.AppSettingsStore) { AutoSizeChangeBig = false, AutoSizeChangeSmall = true }.Save();
            using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Point.Empty })
            using (var shot = new Bitmap(1, 1))
            {
                PreviewPanel panel = ShowPanel(form);
                form.ClientSize = new Size(400, 500);
                panel.Preview(Item("tall.jpg", 200, 400));
                Assert.Equal(new Size(200, 400), Box(panel).Size);
                for (int i = 0; i < 10; i++, System.Threading.Thread.Sleep(20))
                    Application.DoEvents();
                // Mono の PictureBox はダブルバッファ越しに 24 ビットの画像を等倍で描くと何も出さない
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(Box(panel).PointToScreen(new Point(100, 200)), Point.Empty, shot.Size);
                Assert.Equal(Color.Black.ToArgb(), shot.GetPixel(0, 0).ToArgb());
            }
        }

        [Fact]
        public void PreviewOptionsAreKeptInTheSettingsFile()
        {
            string ini = Path.Combine(AppPaths.AppDataFolder.FullName, "ImageGeter.ini");
            new PreviewOptions(AppContext.AppSettingsStore) { AutoSizeChangeBig = false, AutoSizeChangeSmall = true }.Save();
            using (var form = new Form())
            {
                PreviewPanel panel = ShowPanel(form);
                Button(panel, "拡大表示").PerformClick();
                Button(panel, "縮小表示").PerformClick();
                ((ControlBinder.ILayoutItem)panel).WriteSettings(null);

                var read = new PreviewOptions(new IniFile(ini));
                Assert.True(read.AutoSizeChangeBig);
                Assert.False(read.AutoSizeChangeSmall);
                using (var again = new Form())
                {
                    PreviewPanel other = ShowPanel(again);
                    Assert.True(Button(other, "拡大表示").Checked);
                    Assert.False(Button(other, "縮小表示").Checked);

                    // 拡大表示では小さい画像も表示領域まで広げる
                    other.Preview(Item("small.png", 40, 30));
                    Assert.True(Box(other).Width > 40);
                }
            }
            new PreviewOptions(AppContext.AppSettingsStore) { AutoSizeChangeBig = false, AutoSizeChangeSmall = true }.Save();
        }

        [Fact]
        public void NextAndPreviousMoveThroughThePagesInThePanelAndTheWindow()
        {
            var folder = new DirectoryInfo(Path.Combine(_Dir, "site"));
            folder.Create();
            var site = new DownloadManager(FolderNode.Load(folder).Settings);
            site.Initialize();
            string[] urls = Enumerable.Range(0, 3).Select(i => "http://127.0.0.1:9/p" + i + ".png").ToArray();
            foreach (string url in urls)
            {
                QueueEntry entry;
                site.Store.GetOrAdd(new UrlInfo(url), out entry);
                entry.SavedFile = Image(Path.GetFileName(url), 200, 100);
            }
            site.AddUrls(urls);
            foreach (UrlEntry2 item in site.ItemsSnapshot)
                item.State = UrlEntry2.StateFlags.Removed;

            int capacity = AppContext.Settings.InitialViewCapacity;
            AppContext.Settings.InitialViewCapacity = 2;
            using (var form = new Form())
            {
                var tabs = new TabPanel { Dock = DockStyle.Left, Width = 200, ContextMenuItem = new FileContextMenu() };
                AppContext.Settings.InitialViewCapacity = capacity;
                form.Controls.Add(tabs);
                PreviewPanel panel = ShowPanel(form);
                tabs.Manager = site;
                panel.TabControl = tabs;
                Assert.Equal(2, tabs.PageCount);
                Assert.True(Button(panel, "ｽﾗｲﾄﾞｼｮｰ").Enabled && Button(panel, "最後へ").Enabled);

                Button(panel, "次へ").PerformClick();
                Assert.Equal(1, tabs.SelectedIndex);
                Assert.Equal("p2.png", panel.CurrentItem.Item.LocalFile.Name);
                Button(panel, "前へ").PerformClick();
                Assert.Equal(0, tabs.SelectedIndex);
                Assert.Equal("p0.png", panel.CurrentItem.Item.LocalFile.Name);

                PreviewWindow.Open(tabs);
                Assert.True(PreviewWindow.IsOpen);
                PreviewWindow window = Application.OpenForms.OfType<PreviewWindow>().Single();
                Assert.Contains("p0.png", window.Text);
                Button(window.Controls.OfType<PreviewPanel>().Single(), "最後へ").PerformClick();
                Assert.Equal("p2.png", window.Controls.OfType<PreviewPanel>().Single().CurrentItem.Item.LocalFile.Name);
                Assert.Equal("p2.png", panel.CurrentItem.Item.LocalFile.Name);
                Assert.Contains("p2.png", window.Text);
                window.Close();
                Assert.False(PreviewWindow.IsOpen);

                panel.TabControl = null;
                Assert.False(Button(panel, "ｽﾗｲﾄﾞｼｮｰ").Enabled);
            }
        }

        [Fact]
        public void NextAndPreviousWaitForPagesAndDisposingStopsTheSlideShow()
        {
            var strip = new PreviewToolStrip();
            ToolStripButton Of(string text) => strip.Items.OfType<ToolStripButton>().Single(i => i.Text == text);
            Assert.False(Of("次へ").Enabled || Of("前へ").Enabled);	// 表示するページがないうちは押せない

            strip.Navigator = new TabPanel { ContextMenuItem = new FileContextMenu() };
            Of("ｽﾗｲﾄﾞｼｮｰ").PerformClick();
            var timer = (Timer)typeof(PreviewToolStrip).GetField("m_スライドタイマー", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(strip);
            Assert.True(timer.Enabled);
            strip.Dispose();
            Assert.False(timer.Enabled);
        }
    }
}
