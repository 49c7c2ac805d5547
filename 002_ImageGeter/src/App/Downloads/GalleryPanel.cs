/*
 * Shows downloaded items as a scrolling grid of ThumbnailPanel children and handles mouse and
 * keyboard selection over them. Items arrive through AddItem into a pending queue. They only
 * become child controls when FlushPendingItems moves up to 50 of them into the panel, hands them
 * to the thumbnail service and lays them out. Selection state lives on the children: Selected
 * marks chosen items, Hovered marks the single focused item, and _OldCell is the anchor for Shift
 * ranges. Each selection change raises StateChanged, and a change of focused item also raises
 * SelectionChanged with that item, while resizing is debounced by a timer before the grid is
 * rearranged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using App.Settings2;
using Models;
using Queues;

namespace App.Downloads {
    /// <summary>
    /// サムネイル一覧を表示するパネルクラスです。
    /// </summary>
    internal partial class GalleryPanel : Panel, IContextMenuTarget {
        #region -- Nested Classes --

        /// <summary>
        /// 選択されたサムネイルを通知するイベントデータです。
        /// </summary>
        public class SelectionEventArgs : EventArgs {
            /// <summary>
            /// The thumbnail that became focused; the tab control forwards it unchanged to its own
            /// SelectionChanged listeners.
            /// </summary>
            public readonly ThumbnailPanel Item;
            public SelectionEventArgs(ThumbnailPanel item) {
                Item = item;
            }
        }

        /// <summary>
        /// Signature of SelectionChanged, which carries the newly focused thumbnail.
        /// </summary>
        public delegate void SelectionHandler(object sender, SelectionEventArgs e);

        #endregion
        #region -- Static Fields --

        /// <summary>
        /// Minimum pointer travel in pixels, on either axis, before a left-button move starts a
        /// file drag. For a press at (10,10), a move to (14,13) stays a click, while (15,10) starts
        /// the drag because a difference of 5 is no longer below the limit.
        /// </summary>
        private const Int32 _DRAG_DISTANCE = 5;

        #endregion
        #region -- Instance Fields --

        /// <summary>
        /// Produces thumbnails for the panels passed to it by FlushPendingItems; it is stopped and
        /// its queue cleared on dispose.
        /// </summary>
        private ThumbnailService _Service;
        private List<ThumbnailPanel> _ViewItems;            // <記: パネル上のサムネイル

        /// <summary>
        /// Global position of this page's first item, used to number each panel's ScrollPosition
        /// across pages.
        /// </summary>
        private Int32 _IndexOffset;

        /// <summary>
        /// Recreated on every size change so that layout runs only once resizing has paused.
        /// </summary>
        private System.Windows.Forms.Timer _ResizingTimer;
        private FileContextMenu _Menu;
        private ToolTip _ViewTooltip;

        /// <summary>
        /// Press point recorded by ViewItem_MouseDown in the pressed thumbnail's coordinates,
        /// compared with later MouseMove positions for the drag threshold.
        /// </summary>
        private Int32 _MouseX;
        private Int32 _MouseY;

        private Int32 _ScrollStartValue;
        private bool _IsVisible;
        /// <summary>
        /// Anchor of Shift-click ranges; set by plain clicks, right-click selection, SelectItem and
        /// MouseUp, but left unchanged by Shift and Control clicks.
        /// </summary>
        private ThumbnailPanel _OldCell;
        private Int32 _ItemCapacity;
        private IContainer components;

        /// <summary>
        /// Thumbnails created by AddItem but not yet placed as child controls; ItemCount includes
        /// them so capacity checks also see unflushed items.
        /// </summary>
        private ThreadSafeQueue<ThumbnailPanel> _PendingItems = new ThreadSafeQueue<ThumbnailPanel>();

        #endregion
        #region -- Events --

        /// <summary>
        /// 選択状態が変更されたときに発生します。
        /// </summary>
        public event SelectionHandler SelectionChanged;

        private void OnSelectionChanged(SelectionEventArgs e) {
            if (SelectionChanged != null) {
                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// アイテムの状態が変更されたときに発生します。
        /// </summary>
        public event EventHandler StateChanged;

        private void OnStateChanged(EventArgs e) {
            if (StateChanged != null) {
                StateChanged(this, e);
            }
        }

        #endregion
        #region -- Properties --

        /// <summary>
        /// Counts placed and queued items together, so a page with 40 shown and 10 queued reports
        /// 50.
        /// </summary>
        public Int32 ItemCount {
            get { return _ViewItems.Count + _PendingItems.Count; }
        }

        public FileContextMenu MenuHost {
            get { return _Menu; }
            set { _Menu = value; }
        }

        /// <summary>
        /// Write-only switch that pauses or resumes the thumbnail service.
        /// </summary>
        public bool Suspended {
            set { _Service.Suspended = value; }
        }

        /// <summary>
        /// Setting false also suspends the thumbnail service, and setting true resumes it.
        /// </summary>
        public bool IsVisible {
            get { return _IsVisible; }
            set {
                _IsVisible = value;
                Suspended = !value;
            }
        }

        /// <summary>
        /// Focus is modelled by the Hovered flag: this returns the first child whose Hovered is
        /// set, or null when none is. Every child is cast to ThumbnailPanel, so the panel must hold
        /// no other kind of control.
        /// </summary>
        public ThumbnailPanel FocusedItem {
            get {
                foreach (ThumbnailPanel _Item in this.Controls) {
                    if (_Item.Hovered) {
                        return _Item;
                    }
                }
                return null;
            }
        }

        #endregion

        #region == Life Cycle ==
        /// <summary>
        /// indexOffset is this page's first global position as computed by the owning tab control;
        /// the menu is handed to each thumbnail created later.
        /// </summary>
        public GalleryPanel(Int32 indexOffset, Int32 itemCapacity, FileContextMenu menu) {
            InitializeComponent();

            // Turns off repainting on every resize step; the grid is rearranged only when the
            // resize timer fires.
            this.ResizeRedraw = false;

            _IndexOffset = indexOffset;
            _ItemCapacity = itemCapacity;
            _Service = new ThumbnailService();

            _ViewItems = new List<ThumbnailPanel>();
            _Menu = menu;

            // The same ToolTip instance is passed to every ThumbnailPanel, and ShowAlways lets it
            // appear even when the form is not active.
            _ViewTooltip.ShowAlways = true;
            _ViewTooltip.SetToolTip(this, " ");

            _IsVisible = true;
        }

        private void InitializeComponent() {
            this.components = new Container();
            this._ViewTooltip = new ToolTip(this.components);
            this._ViewTooltip.AutoPopDelay = 5000;
            this._ViewTooltip.InitialDelay = 500;
            this._ViewTooltip.ReshowDelay = 500;
            this.AutoScroll = true;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.TabStop = true;
        }

        /// <summary>
        /// Stops the thumbnail service and drops its queued work before the tooltip container and
        /// resize timer are released.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                _Service.Stop();
                _Service.ClearQueue();
                components.Dispose();                   // ツールチップ破棄
                if (_ResizingTimer != null) {
                    _ResizingTimer.Dispose();
                }
            }
            base.Dispose(disposing);                    // パネル破棄
        }
        #endregion
        #region -- Public Methods --

        /// <summary>
        /// アイテムを表示待ちに追加します。
        /// </summary>
        public void AddItem(UrlEntry2 item) {
            // The new panel gets this page's current menu and the shared tooltip, and is wired to
            // the four mouse handlers that implement selection, opening and dragging.
            ThumbnailPanel _ViewItem = new ThumbnailPanel(item, _Menu, _ViewTooltip);

            _ViewItem.DoubleClick += new EventHandler(this.ViewItem_DoubleClick);
            _ViewItem.MouseDown += new MouseEventHandler(this.ViewItem_MouseDown);
            _ViewItem.MouseUp += new MouseEventHandler(this.ViewItem_MouseUp);
            _ViewItem.MouseMove += new MouseEventHandler(this.ViewItem_MouseMove);

            // Queued only; the panel stays invisible and is not sent to the thumbnail service
            // until FlushPendingItems runs.
            _PendingItems.Enqueue(_ViewItem);
        }

        /// <summary>
        /// 表示待ちのアイテムを最大 50 個までパネルに追加します。
        /// </summary>
        public void FlushPendingItems() {
            // Takes at most 50 items from the queue per call, so a large backlog is moved into the
            // panel over several calls.
            List<ThumbnailPanel> _NewItems = new List<ThumbnailPanel>();
            for (Int32 _Rest = 50; 0 < _PendingItems.Count && 0 < _Rest; _Rest--) {
                _NewItems.Add(_PendingItems.Dequeue());
            }
            // An empty queue means no layout pass and no service call.
            if (_NewItems.Count == 0) {
                return;
            }

            ThumbnailPanel[] _Items = _NewItems.ToArray();
            // Numbers items after those already placed: with an offset of 200 and 30 existing
            // children, the third new item (index 2) gets 232.
            for (Int32 _Index = 0; _Index < _Items.Length; _Index++) {
                _Items[_Index].ScrollPosition = _IndexOffset + this.Controls.Count + _Index;
            }

            // Layout is suspended while children are added so the grid is positioned once at the
            // end.
            this.SuspendLayout();
            // Failures are counted across the whole batch. While the count stays below 20, a
            // failed Add is retried for the same item by stepping the index back; from the 20th
            // failure on, a failing item is passed over.
            Int32 _Failures = 0;
            for (Int32 _Index = 0; _Index < _Items.Length; _Index++) {
                try {
                    this.Controls.Add(_Items[_Index]);
                }
                catch (IndexOutOfRangeException) {
                    _Failures++;
                    if (_Failures < 20) _Index--;
                }
                catch (ArgumentException) {
                    _Failures++;
                    if (_Failures < 20) _Index--;
                }
            }
            // Every item taken from the queue is recorded and sent to the thumbnail service, then
            // the whole grid is laid out again.
            _ViewItems.AddRange(_Items);
            _Service.Add(_Items);
            _UpdateLayout();
            this.ResumeLayout();
        }

        /// <summary>
        /// 選択されているアイテムを返します。
        /// </summary>
        public ThumbnailPanel[] GetSelectedItems() {
            // Walks children in display order, so the result lists selected items from first to
            // last.
            List<ThumbnailPanel> _Items = new List<ThumbnailPanel>();
            foreach (ThumbnailPanel _Item in this.Controls) {
                if (_Item.Selected) {
                    _Items.Add(_Item);
                }
            }
            return _Items.ToArray();
        }

        /// <summary>
        /// Context menus listen to StateChanged through this interface event, so they hear every
        /// selection change, not only changes of the focused item.
        /// </summary>
        event EventHandler IContextMenuTarget.SelectionChanged {
            add { StateChanged += value; }
            remove { StateChanged -= value; }
        }

        /// <summary>
        /// すべてのアイテムを選択します。
        /// </summary>
        public void SelectAll() {
            foreach (ThumbnailPanel _Item in this.Controls) {
                _Item.Selected = true;
            }
            // Only StateChanged is raised; the focused item does not change.
            OnStateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// 指定位置のアイテムだけを選択してフォーカスを移します。
        /// </summary>
        public bool SelectItem(Int32 index) {
            // Out-of-range indexes, including -1 from a missing focused item, leave the selection
            // untouched and return false; keyboard navigation and the tab control's paging rely on
            // that result.
            if (index < 0 || this.Controls.Count <= index) {
                return false;
            }
            ThumbnailPanel _NewCell = (ThumbnailPanel)this.Controls[index];
            // Clears every flag first so exactly one item ends up both focused and selected, and
            // that item becomes the new Shift anchor.
            foreach (ThumbnailPanel _Item in this.Controls) {
                _Item.Hovered = false;
                _Item.Selected = false;
            }
            _NewCell.Hovered = true;
            _NewCell.Selected = true;
            _OldCell = _NewCell;
            this.ScrollControlIntoView(_NewCell);
            OnSelectionChanged(new SelectionEventArgs(_NewCell));
            OnStateChanged(EventArgs.Empty);
            return true;
        }

        #endregion
        #region -- Private Methods --

        /// <summary>
        /// パネルの幅に合わせてアイテムを並べます。
        /// </summary>
        private void _UpdateLayout() {
            // Column count is how many whole item widths fit the client width, at least 1. With a
            // 500-pixel client and ItemWidth 120 there are 4 columns, and index 5 goes to column
            // 1, row 1.
            Int32 _Columns = Math.Max(1, this.ClientSize.Width / ThumbnailPanel.ItemWidth);
            // AutoScrollPosition is negative when scrolled, so adding it places children relative
            // to the current view and keeps the scroll offset.
            Point _Origin = this.AutoScrollPosition;
            for (Int32 _Index = 0; _Index < this.Controls.Count; _Index++) {
                this.Controls[_Index].Location = new Point(_Origin.X + _Index % _Columns * ThumbnailPanel.ItemWidth, _Origin.Y + _Index / _Columns * ThumbnailPanel.ItemHeight);
            }
        }

        #endregion
        #region -- Protected Members --

        /// <summary>
        /// Arrow keys are claimed as input keys so OnKeyDown receives them instead of the form
        /// using them to move focus between controls.
        /// </summary>
        protected override bool IsInputKey(Keys keyData) {
            switch (keyData & Keys.KeyCode) {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);
            // The context menu sees the key first, for its own shortcuts.
            if (_Menu != null) {
                _Menu.HandleKeyDown(e);
            }
            // Uses the same column count as _UpdateLayout so Up and Down move exactly one row.
            // With no focused item the index is -1: Right and Home select item 0, Down selects
            // index columns-1, and Left or Up select nothing.
            Int32 _Columns = Math.Max(1, this.ClientSize.Width / ThumbnailPanel.ItemWidth);
            Int32 _Index = this.Controls.IndexOf(this.FocusedItem);
            switch (e.KeyCode) {
                case Keys.Left: SelectItem(_Index - 1); break;
                case Keys.Right: SelectItem(_Index + 1); break;
                case Keys.Up: SelectItem(_Index - _Columns); break;
                case Keys.Down: SelectItem(_Index + _Columns); break;
                case Keys.Home: SelectItem(0); break;
                case Keys.End: SelectItem(this.Controls.Count - 1); break;
                case Keys.Enter:
                    if (this.FocusedItem != null) {
                        this.FocusedItem.OpenItemFile();
                    }
                    break;
            }
        }

        /// <summary>
        /// Each size change disposes the previous timer and starts a new 1.5-second one, so the
        /// grid is rearranged once, 1.5 seconds after the last change.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            if (_ResizingTimer != null) {
                _ResizingTimer.Enabled = false;
                _ResizingTimer.Tick -= new EventHandler(this.ResizingTimer_Tick);
                _ResizingTimer.Dispose();
            }

            _ResizingTimer = new System.Windows.Forms.Timer();
            _ResizingTimer.Enabled = true;
            _ResizingTimer.Interval = 1500;
            _ResizingTimer.Tick += new EventHandler(this.ResizingTimer_Tick);
        }

        /// <summary>
        /// Mirrors Visible into _IsVisible directly instead of through the IsVisible setter, so the
        /// service's Suspended state is left as it was.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e) {
            base.OnVisibleChanged(e);
            _IsVisible = this.Visible;
        }

        #endregion

        #region -- Event Handler --

        /// <summary>
        /// Disabling first makes the timer fire once; the grid is rebuilt for the new width and the
        /// focused item is scrolled back into view, since rows may have moved.
        /// </summary>
        private void ResizingTimer_Tick(object sender, EventArgs e) {
            _ResizingTimer.Enabled = false;

            SuspendLayout();
            _UpdateLayout();
            ResumeLayout();

            ThumbnailPanel _FocusingCell = this.FocusedItem;
            if (_FocusingCell != null) {
                this.ScrollControlIntoView(_FocusingCell);
            }
        }

        /// <summary>
        /// Double-click collapses the selection to the clicked item, makes it focused and opens its
        /// file. SelectionChanged is raised before Selected is set, and the Shift anchor is not
        /// moved.
        /// </summary>
        private void ViewItem_DoubleClick(object sender, EventArgs e) {
            foreach (ThumbnailPanel _Item in this.Controls) {
                _Item.Hovered = false;
                _Item.Selected = false;
            }
            ThumbnailPanel _NewCell = (ThumbnailPanel)sender;
            _NewCell.Hovered = true;
            OnSelectionChanged(new SelectionEventArgs(_NewCell));
            _NewCell.Selected = true;
            _NewCell.OpenItemFile();
            OnStateChanged(EventArgs.Empty);
        }

        private void ViewItem_MouseDown(object sender, MouseEventArgs e) {
            // Press position kept for the drag threshold in ViewItem_MouseMove.
            _MouseX = e.X;
            _MouseY = e.Y;

            ThumbnailPanel _NewCell = (ThumbnailPanel)sender;
            // Focusing the panel routes the following arrow keys to OnKeyDown.
            this.Focus();

            // Right-clicking an unselected item replaces the selection with it so the context menu
            // acts on that item; right-clicking an item already selected keeps the current
            // selection and ends at the left-button check below.
            if (!_NewCell.Selected && e.Button == MouseButtons.Right) {
                foreach (ThumbnailPanel _Item in this.Controls) {
                    _Item.Hovered = false;
                    _Item.Selected = false;
                }
                _NewCell.Hovered = true;
                OnSelectionChanged(new SelectionEventArgs(_NewCell));
                _NewCell.Selected = true;
                _OldCell = _NewCell;
                OnStateChanged(EventArgs.Empty);
                return;
            }

            if (e.Button != MouseButtons.Left) {
                return;
            }

            // ModifierKeys is matched as a whole, so only Shift alone, Control alone or no
            // modifier is handled; a combination such as Shift+Control changes nothing except
            // raising StateChanged.
            switch (Control.ModifierKeys) {
                case Keys.Shift:
                    // Selects the inclusive range between the anchor and the clicked item in
                    // either direction and deselects everything else: anchor 7 and click 3 swap to
                    // 3..7. Without an anchor the range is just the clicked item, and the anchor
                    // itself does not move.
                    Int32 _EndIndex = this.Controls.IndexOf(_NewCell);
                    Int32 _BeginIndex = (_OldCell != null) ? this.Controls.IndexOf(_OldCell) : _EndIndex;
                    if (_EndIndex < _BeginIndex) {
                        Int32 _Swap = _BeginIndex;
                        _BeginIndex = _EndIndex;
                        _EndIndex = _Swap;
                    }
                    for (Int32 _Index = 0; _Index < this.Controls.Count; _Index++) {
                        ((ThumbnailPanel)this.Controls[_Index]).Selected = _BeginIndex <= _Index && _Index <= _EndIndex;
                    }
                    foreach (ThumbnailPanel _Item in this.Controls) {
                        _Item.Hovered = false;
                    }
                    _NewCell.Hovered = true;
                    break;

                case Keys.Control:
                    // Control toggles only this item; focus and anchor stay where they were.
                    _NewCell.Selected = !_NewCell.Selected;
                    break;

                case Keys.None:
                    // A plain press moves focus. If the item was already selected the selection is
                    // kept so a multi-item drag can start from it; ViewItem_MouseUp narrows the
                    // selection when the button is released.
                    foreach (ThumbnailPanel _Item in this.Controls) {
                        _Item.Hovered = false;
                    }
                    _NewCell.Hovered = true;
                    OnSelectionChanged(new SelectionEventArgs(_NewCell));
                    if (!_NewCell.Selected) {
                        foreach (ThumbnailPanel _Item in this.Controls) {
                            _Item.Selected = false;
                        }
                        _NewCell.Selected = true;
                        _OldCell = _NewCell;
                    }
                    break;
            }
            OnStateChanged(EventArgs.Empty);
        }

        private void ViewItem_MouseMove(object sender, MouseEventArgs e) {
            // A drag starts only for the left button with no modifiers, once the pointer has moved
            // at least _DRAG_DISTANCE on either axis from the press point.
            if (e.Button != MouseButtons.Left || Control.ModifierKeys != Keys.None) {
                return;
            }
            if (Math.Abs(e.X - _MouseX) < _DRAG_DISTANCE && Math.Abs(e.Y - _MouseY) < _DRAG_DISTANCE) {
                return;
            }
            System.Collections.Specialized.StringCollection _Files = new System.Collections.Specialized.StringCollection();
            // Only selected items whose local file exists are offered; if none qualify, no drag
            // starts.
            foreach (ThumbnailPanel _Item in GetSelectedItems()) {
                if (_Item.Item.LocalFile != null && _Item.Item.LocalFile.Exists) {
                    _Files.Add(_Item.Item.LocalFile.FullName);
                }
            }
            if (_Files.Count != 0) {
                DataObject _Data = new DataObject();
                _Data.SetFileDropList(_Files);
                // Offers the paths as a file drop list with Copy as the only effect; DoDragDrop
                // does not return until the drop ends.
                this.DoDragDrop(_Data, DragDropEffects.Copy);
            }
        }

        /// <summary>
        /// Completes a plain left click: every other item is deselected, the clicked one selected
        /// and made the anchor. Shift and Control clicks were already resolved on press.
        /// </summary>
        private void ViewItem_MouseUp(object sender, MouseEventArgs e) {
            if (e.Button != MouseButtons.Left) {
                return;
            }
            if (Control.ModifierKeys != Keys.None) {
                return;
            }

            foreach (ThumbnailPanel _Item in this.Controls) {
                if (_Item != sender) {
                    _Item.Selected = false;
                }
            }
            ((ThumbnailPanel)sender).Selected = true;
            _OldCell = (ThumbnailPanel)sender;

            OnStateChanged(EventArgs.Empty);
        }

        #endregion
    }
}
