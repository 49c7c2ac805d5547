using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Settings2;
using App.Sorting;
using ListItems;
using Model;
using Models;
using Urls;
using Xunit;

namespace Tests.UrlList
{
    public class UrlListTests
    {
        static QueueEntry Queued(string name, int n) =>
            new QueueEntry(new UrlInfo("http://127.0.0.1:9/" + name), new DateTime(2020, 1, n), n * 100, new Size(n, n), QueueEntry.EntryKind.Primary, 0, null);

        static UrlEntry2 Entry(string name, int n) => new UrlEntry2(Queued(name, n), null);

        static void WithSite(string[] urls, Action<DownloadManager> test)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                NodeSettings settings = FolderNode.Load(new DirectoryInfo(dir)).Settings;
                settings.Data.SiteUrl = urls;
                var site = new DownloadManager(settings);
                site.Initialize();
                test(site);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ListItemFollowsEntryChanges()
        {
            UrlEntry2 entry = Entry("a.jpg", 1);
            UrlListItem.ColumnCommands = new[] { CommandId.Label, CommandId.Score, CommandId.CompletedCount };
            var item = new UrlListItem(entry);
            item.UpdateState();
            Assert.Equal(entry.Label, item.Text);
            Assert.Equal("1.00", item.SubItems[1].Text);

            // 一覧の更新中の変更は溜めて、更新の終わりに表示する
            entry.Weight = 2.5f;
            entry.Refresh();
            Assert.Equal("1.00", item.SubItems[1].Text);
            item.FlushRefresh();
            Assert.Equal("2.50", item.SubItems[1].Text);

            // 待機中の項目の変更はすぐ表示する
            entry.Resume();
            entry.Weight = 3;
            entry.Refresh();
            Assert.Equal("3.00", item.SubItems[1].Text);

            // 外した項目は変更を追わない
            item.Dispose();
            entry.Weight = 4;
            entry.Refresh();
            Assert.Equal("3.00", item.SubItems[1].Text);
        }

        [Fact]
        public void EachSortOrderAscendingAndDescending()
        {
            WithSite(new string[0], site =>
            {
                UrlEntry2 Child(string name, int n) =>
                    new UrlEntry2(Queued(name, n), new UrlEntry2(Queued("p" + n + ".html", n), null, null, 0, 0, site), null, 0, 0, site);
                UrlEntry2 a = Child("a.jpg", 1), b = Child("b.jpg", 2), c = Child("c.jpg", 3);
                var comparers = new SortableMenuItem[] { new SizeComparer(), new ItemComparer(), new SortMenuItem(), new NameComparer(), new SubItemNameComparer(), new DateComparer() };
                foreach (SortableMenuItem comparer in comparers)
                {
                    var list = new List<UrlEntry2> { b, c, a };
                    list.Sort(comparer);
                    Assert.Equal(new[] { a, b, c }, list);
                    comparer.Order = SortOrder.Descending;
                    list.Sort(comparer);
                    Assert.Equal(new[] { c, b, a }, list);
                }
            });
        }

        [Fact]
        public void ListShowsTheSiteItemsAndItsMenuMovesThem()
        {
            WithSite(new[] { "http://127.0.0.1:9/a.html", "http://127.0.0.1:9/b.html" }, site =>
            {
                var form = new Form();
                var list = new RecordListView();
                var menu = new ListContextMenu { ListView = list };
                var strip = new MenuStrip();
                strip.Items.Add(menu);
                form.Controls.AddRange(new Control[] { list, strip });
                form.Show();
                list.Model = site;
                list.RebuildItems();
                Assert.Equal(2, list.Items.Count);
                list.RebuildItems();
                Assert.Equal(list.Columns.Count, list.Items[0].SubItems.Count);
                Assert.Contains("http://127.0.0.1:9/a.html", new[] { list.Items[0].Text, list.Items[1].Text });
                site.AddUrls(new[] { "http://127.0.0.1:9/c.html" });
                list.RebuildItems();
                Assert.Equal(3, list.Items.Count);

                // 先に取得・後で取得は選んだ項目の重みを一番上・一番下にする
                list.Items[1].Selected = true;
                menu.ShowDropDown();
                Assert.True(menu.DropDownItems[0].Enabled && menu.DropDownItems[3].Enabled);
                UrlEntry2 picked = ((UrlListItem)list.Items[1]).Entry;
                menu.DropDownItems[2].PerformClick();
                Assert.Equal(picked, site.ItemsSnapshot.OrderByDescending(e => e.Weight).First());
                // 一覧の右クリックのメニューにも同じ項目が出て、選んだ項目に働く
                list.ContextMenuStrip.Show(list, Point.Empty);
                Assert.True(list.ContextMenuStrip.Items[0].Visible && list.ContextMenuStrip.Items[3].Enabled);
                list.ContextMenuStrip.Items[3].PerformClick();
                Assert.Equal(picked, site.ItemsSnapshot.OrderBy(e => e.Weight).First());
                form.Close();
            });
        }

        [Fact]
        public void FinishedPagesStayListedWhenTheSiteIsShownAgain()
        {
            WithSite(new[] { "http://127.0.0.1:9/a.html", "http://127.0.0.1:9/b.html" }, site =>
            {
                using (var form = new Form())
                {
                    var list = new RecordListView();
                    form.Controls.Add(list);
                    form.Show();
                    site.ItemsSnapshot[0].State = UrlEntry2.StateFlags.Stopped;	// 解析を終えたページ
                    list.Model = site;
                    list.RebuildItems();
                    Assert.Equal(2, list.Items.Count);
                }
            });
        }
    }
}
