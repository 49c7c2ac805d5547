/*
 * Splits the items of a DownloadManager over result tabs, each holding one GalleryPanel with a
 * fixed capacity, and turns per-page selection into navigation across the whole set. Setting
 * Manager rebuilds every tab from the manager's pending items in the current sort order and then
 * follows its item updates; sort changes and the manager's Cleared event rebuild the same way. New
 * items go to the newest tab, and a further tab is created once it is full; a page's queued items
 * are flushed when it is shown or refreshed. Selection events of each page's gallery are forwarded
 * as this control's SelectionChanged, and the file context menu is pointed at the selected page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using App.Downloads;
using App.Settings2;
using Core;
using Models;
using AppContext = Core.AppContext;

namespace Tabs2 {
    /// <summary>
    /// 結果表示タブを管理するクラスです。
    /// </summary>
    internal partial class TabPanel : TabControl {

        #region -- Instance Fields --

        /// <summary>
        /// Backing delegate for SelectionChanged; each tab's gallery feeds it through
        /// _ActiveView_SelectionChanged.
        /// </summary>
        private GalleryPanel.SelectionHandler _SelectionChanged;
        /// <summary>
        /// Backing delegate for FileLoading, raised after an item from the manager has been added.
        /// </summary>
        private EventHandler _ItemsChanged;

        private DownloadManager _DownloadManager;
        /// <summary>
        /// Gallery of the newest tab, the only one new items are added to.
        /// </summary>
        private GalleryPanel _ActiveView;

        private bool _HideWindow;

        private SortMenu _SortMenu;
        /// <summary>
        /// Items per tab, read from settings once at construction.
        /// </summary>
        private Int32 _InitialViewCapacity;
        private FileContextMenu _MenuBuilder;

        /// <summary>
        /// Serializes manager swaps with item additions from _Manager_ItemUpdated.
        /// </summary>
        private object _Lock = new object();

        #endregion

        #region == Life Cycle ==

        public TabPanel() {
            _LoadSkin();

            // Capacity must be read before _CreateNewTab, which uses it for the first page's
            // offset and size.
            _InitialViewCapacity = AppContext.Settings.InitialViewCapacity;

            _SortMenu = new SortMenu(this);

            _SortMenu.SortChanged += new EventHandler(_SortMenu_SortChanged);
            _SortMenu.SelectAllRequested += new EventHandler(_SortMenu_SelectAllRequested);

            // Starts from exactly one empty result tab.
            TabPages.Clear();
            _CreateNewTab();
        }

        private void _LoadSkin() {
            this.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.Multiline = true;
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
        }

        private void _DisposeItems(object items) {
            ThumbnailPanel[] _Items = (ThumbnailPanel[])items;
            foreach (ThumbnailPanel _Item in _Items) {
                _Item.Dispose();
            }
        }

        #endregion
        #region -- Properties --

        /// <summary>
        /// 選択されたサムネイルが変わったときに発生します。
        /// </summary>
        public event GalleryPanel.SelectionHandler SelectionChanged {
            add { _SelectionChanged += value; }
            remove { _SelectionChanged -= value; }
        }

        /// <summary>
        /// 新しいファイルが表示に加わったときに発生します。
        /// </summary>
        public event EventHandler FileLoading {
            add { _ItemsChanged += value; }
            remove { _ItemsChanged -= value; }
        }

        /// <summary>
        /// 保存した画像を表示するサイトを取得または設定します。
        /// </summary>
        public DownloadManager Manager {
            get { return _DownloadManager; }
            set {
                // Under the lock: detaches from the old manager, disposes all tabs with their
                // galleries, creates one empty tab, then copies the new manager's pending items,
                // sorts the copy with the chosen comparer and adds them in order before
                // subscribing to later updates.
                lock (_Lock) {
                    if (_DownloadManager != null) {
                        _DownloadManager.ItemUpdated -= new DownloadManager.ItemEventHandler(_Manager_ItemUpdated);
                        _DownloadManager.Cleared -= new EventHandler(_TabController_Refresh);
                    }
                    _DownloadManager = value;

                    this.SuspendLayout();
                    // Pages are copied out before Clear so each can be disposed after removal.
                    TabPage[] _OldPages = new TabPage[this.TabPages.Count];
                    ((System.Collections.ICollection)this.TabPages).CopyTo(_OldPages, 0);
                    this.TabPages.Clear();
                    foreach (TabPage _Page in _OldPages) {
                        _Page.Dispose();
                    }
                    _CreateNewTab();
                    if (value != null) {
                        List<UrlEntry2> _Items = new List<UrlEntry2>(value.PendingItems);
                        if (_SortMenu.SelectedComparer != null) {
                            _Items.Sort(_SortMenu.SelectedComparer);
                        }
                        foreach (UrlEntry2 _Item in _Items) {
                            _AddItem(_Item);
                        }
                        value.ItemUpdated += new DownloadManager.ItemEventHandler(_Manager_ItemUpdated);
                        value.Cleared += new EventHandler(_TabController_Refresh);
                    }
                    this.ResumeLayout();
                }
                // Outside the lock, visible pages receive their queued items and listeners hear
                // the currently focused item, which is null for a fresh page.
                RefreshPages();
                _ActiveView_SelectionChanged(this, new GalleryPanel.SelectionEventArgs(GetSelectedItem()));
            }
        }

        /// <summary>
        /// ページ数を取得します。
        /// </summary>
        public Int32 PageCount {
            get { return this.TabPages.Count; }
        }

        /// <summary>
        /// サムネイルのメニューを取得または設定します。並び替えのメニューはこのメニューに載ります。
        /// </summary>
        public FileContextMenu ContextMenuItem {
            get { return _MenuBuilder; }
            // Also hands the sort menu to the builder and gives every existing page the menu;
            // pages created later receive it through _CreateNewTab.
            set {
                _MenuBuilder = value;
                _MenuBuilder.SortMenu = _SortMenu;
                foreach (ResultTab _TabPage in this.TabPages) {
                    _TabPage.ContentPanel.MenuHost = value;
                }
                if (this.SelectedTab != null) {
                    _MenuBuilder.Selection = ((ResultTab)this.SelectedTab).ContentPanel;
                }
            }
        }

        #endregion
        #region -- Private Methods --

        /// <summary>
        /// アイテムを最後のページに加えます。ページが一杯なら新しいページを作ります。
        /// </summary>
        private void _AddItem(UrlEntry2 item) {
            // Capacity counts queued items too. With a capacity of 100, the 101st item opens a
            // second tab and goes there.
            if (_InitialViewCapacity <= _ActiveView.ItemCount) {
                _CreateNewTab();
            }
            _ActiveView.AddItem(item);
        }

        /// <summary>
        /// 指定したページを表示し、そのページのアイテムを選択します。
        /// </summary>
        private void _SelectPage(Int32 index) {
            if (index < 0 || PageCount <= index) {
                return;
            }
            this.SelectedIndex = index;
            GalleryPanel _View = ((ResultTab)this.TabPages[index]).ContentPanel;
            // Queued items are flushed before selecting so the page has children to select; the
            // focused item is kept, or the first item is chosen when none is focused, since
            // IndexOf returns -1 and is raised to 0.
            _View.FlushPendingItems();
            _View.SelectItem(Math.Max(0, _View.Controls.IndexOf(_View.FocusedItem)));
        }

        /// <summary>
        /// 選択中のページでフォーカスを移します。ページの端では隣のページに移ります。
        /// </summary>
        private void _MoveSelection(Int32 step) {
            if (this.SelectedTab == null) {
                return;
            }
            GalleryPanel _View = ((ResultTab)this.SelectedTab).ContentPanel;
            // Tries the neighbouring item on the current page first; SelectItem returns false past
            // either end. From the last item with step +1 the next page is shown and its first
            // item selected; with step -1 from the first item, the previous page's last item. At
            // the first or last page nothing happens.
            if (_View.SelectItem(_View.Controls.IndexOf(_View.FocusedItem) + step)) {
                return;
            }
            Int32 _Page = this.SelectedIndex + step;
            if (_Page < 0 || PageCount <= _Page) {
                return;
            }
            this.SelectedIndex = _Page;
            _View = ((ResultTab)this.SelectedTab).ContentPanel;
            _View.FlushPendingItems();
            _View.SelectItem(step < 0 ? _View.Controls.Count - 1 : 0);
        }


        /// <summary>
        /// 新しいタブを生成します。
        /// </summary>
        private void _CreateNewTab() {
            // The offset is capacity times the number of existing tabs: with capacity 100 the
            // third tab starts at 200.
            ResultTab _TabPage = new ResultTab(_InitialViewCapacity * this.TabPages.Count, _InitialViewCapacity, _MenuBuilder);
            _ActiveView = _TabPage.ContentPanel;

            // Every tab's gallery forwards its selection events, not only the newest one.
            _ActiveView.SelectionChanged += new GalleryPanel.SelectionHandler(_ActiveView_SelectionChanged);

            this.TabPages.Add(_TabPage);

            // Only the first tab is given to the menu here; later pages become its selection
            // through OnSelectedIndexChanged.
            if (this.TabPages.Count == 1 && _MenuBuilder != null) {
                _MenuBuilder.Selection = _TabPage.ContentPanel;
            }
        }

        #endregion
        #region -- Public Methods --

        /// <summary>
        /// 表示中のタブに保留中のアイテムを反映します。
        /// </summary>
        public void RefreshPages() {
            if (_HideWindow) {
                return;
            }
            // Only pages whose gallery is visible flush, at most 50 items each per call.
            foreach (ResultTab _TabPage in this.TabPages) {
                if (_TabPage.ContentPanel.Visible) {
                    _TabPage.ContentPanel.FlushPendingItems();
                }
            }
        }

        /// <summary>
        /// 最後のタブを選択します。
        /// </summary>
        public void SelectLastTab() {
            _SelectPage(PageCount - 1);
        }

        public void SelectFirstTab() {
            _SelectPage(0);
        }

        public void SelectNextTab() {
            _SelectPage(this.SelectedIndex + 1);
        }

        public void SelectPreviousTab() {
            _SelectPage(this.SelectedIndex - 1);
        }

        /// <summary>
        /// 次のアイテムを選択します。
        /// </summary>
        public void SelectNext() {
            _MoveSelection(1);
        }

        /// <summary>
        /// 前のアイテムを選択します。
        /// </summary>
        public void SelectPrevious() {
            _MoveSelection(-1);
        }

        /// <summary>
        /// 表示中のページでフォーカスのあるアイテムを返します。
        /// </summary>
        public ThumbnailPanel GetSelectedItem() {
            if (this.SelectedTab == null) {
                return null;
            }
            return ((ResultTab)this.SelectedTab).ContentPanel.FocusedItem;
        }

        #endregion

        #region == Event Handler ==

        /// <summary>
        /// 外部からのリフレッシュイベントハンドラです。
        /// </summary>
        private void _TabController_Refresh(object sender, EventArgs e) {
            DownloadManager _OldManager;
            // From another thread the call is re-run synchronously on the UI thread.
            if (this.InvokeRequired) {
                this.Invoke(new EventHandler(_TabController_Refresh), new object[] { sender, e });
                return;
            }
            // 更新作業
            _OldManager = _DownloadManager;
            // Setting null and then the same manager again rebuilds all tabs from its pending
            // items.
            Manager = null;
            Manager = _OldManager;
        }

        /// <summary>
        /// 保存した画像を表示に加えます。
        /// </summary>
        private void _Manager_ItemUpdated(object sender, DownloadManager.ItemEventArgs e) {
            // Only updates whose item state is Removed and which have a local file are shown; the
            // filter runs before marshalling so other updates cost no UI call.
            if (e.Item.State != UrlEntry2.StateFlags.Removed || e.Item.LocalFile == null) {
                return;
            }
            if (this.InvokeRequired) {
                // Queued to the UI thread with BeginInvoke, so the raising thread does not wait.
                this.BeginInvoke(new DownloadManager.ItemEventHandler(_Manager_ItemUpdated), sender, e);
                return;
            }
            lock (_Lock) {
                // An update queued before the manager was swapped is dropped when it came from the
                // old manager.
                if (sender != _DownloadManager) {
                    return;
                }
                _AddItem(e.Item);
            }
            // FileLoading is raised outside the lock, after the item has been queued on the newest
            // page.
            if (_ItemsChanged != null) {
                _ItemsChanged(this, EventArgs.Empty);
            }
        }

        private void _SortMenu_SelectAllRequested(object sender, EventArgs e) {
            if (this.SelectedTab != null) {
                ((ResultTab)this.SelectedTab).ContentPanel.SelectAll();
            }
        }

        private void _ActiveView_SelectionChanged(object sender, GalleryPanel.SelectionEventArgs e) {
            if (_SelectionChanged != null) {
                _SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// A new sort order rebuilds every tab, because items are sorted only when they are copied
        /// from the manager.
        /// </summary>
        private void _SortMenu_SortChanged(object sender, EventArgs e) {
            DownloadManager _OldManager = _DownloadManager;
            Manager = null;
            Manager = _OldManager;
        }

        #endregion

        protected override void OnSelectedIndexChanged(EventArgs e) {
            base.OnSelectedIndexChanged(e);
            // The context menu follows the gallery of the selected tab, or targets nothing when no
            // tab is selected.
            if (this.SelectedTab != null) {
                _MenuBuilder.Selection = ((ResultTab)this.SelectedTab).ContentPanel;
            }
            else {
                _MenuBuilder.Selection = null;
            }
        }
    }
}
