using System;
using System.Windows.Forms;

using App.Downloads;
using App.Settings2;
using Core;
using Models;

namespace Tabs2 {
    /// <summary>
    /// 結果表示タブを管理するクラスです。
    /// </summary>
    internal partial class TabPanel : TabControl {

        #region -- Instance Fields --

        private GalleryPanel.SelectionHandler _SelectionChanged;
        private EventHandler _ItemsChanged;

        private DownloadManager _DownloadManager;
        private GalleryPanel _ActiveView;

        private bool _HideWindow;

        private SortMenu _SortMenu;
        private Int32 _InitialViewCapacity;
        private FileContextMenu _MenuBuilder;

        private object _Lock = new object();

        #endregion

        #region == Life Cycle ==

        public TabPanel() {
            _LoadSkin();

            _InitialViewCapacity = AppContext.Settings.InitialViewCapacity;

            _SortMenu = new SortMenu(this);

            _SortMenu.SortChanged += new EventHandler(_SortMenu_SortChanged);
            _SortMenu.SelectAllRequested += new EventHandler(_SortMenu_SelectAllRequested);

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
        #region -- Private Methods --

        /// <summary>
        /// 新しいタブを生成します。
        /// </summary>
        private void _CreateNewTab() {
            ResultTab _TabPage = new ResultTab(_InitialViewCapacity * this.TabPages.Count, _InitialViewCapacity, _MenuBuilder);
            _ActiveView = _TabPage.ContentPanel;

            _ActiveView.SelectionChanged += new GalleryPanel.SelectionHandler(_ActiveView_SelectionChanged);

            this.TabPages.Add(_TabPage);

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

        #endregion

        #region == Event Handler ==

        /// <summary>
        /// 外部からのリフレッシュイベントハンドラです。
        /// </summary>
        private void _TabController_Refresh(object sender, EventArgs e) {
            DownloadManager _OldManager;
            if (this.InvokeRequired) {
                EventHandler _DoRefresh = new EventHandler(_TabController_Refresh);
                this.Invoke(_DoRefresh, new object[] { sender, e });
                return;
            }
            // 更新作業
            _OldManager = _DownloadManager;
            Manager = null;
            Manager = _OldManager;
        }

        private void _SortMenu_SortChanged(object sender, EventArgs e) {
            DownloadManager _OldManager = _DownloadManager;
            Manager = null;
            Manager = _OldManager;
        }

        #endregion

        protected override void OnSelectedIndexChanged(EventArgs e) {
            base.OnSelectedIndexChanged(e);
            if (this.SelectedTab != null) {
                _MenuBuilder.Selection = ((ResultTab)this.SelectedTab).ContentPanel;
            }
            else {
                _MenuBuilder.Selection = null;
            }
        }
    }
}
