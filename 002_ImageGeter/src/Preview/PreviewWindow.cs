/*
 * Provides a single floating preview window and the panel that draws the image of the thumbnail
 * focused in a TabPanel. The window is a singleton kept in a static field: Open creates and shows
 * it once and later only activates it, and closing clears the field and unhooks it from the tab
 * control. PreviewPanel subscribes to the tab control's SelectionChanged and FileLoading events,
 * loads the focused item's file into a PreviewBox, fills a status bar with name, pixel size, byte
 * size and label, and scales and centres the image according to PreviewOptions. When double-click
 * is not bound in settings, left and right clicks on the view step to the next or previous item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using App.Downloads;
using App.Settings2;
using Binding;
using Core;
using Model;
using Tabs2;
using AppContext = Core.AppContext;

namespace Preview {
    /// <summary>
    /// 画像ビューワウィンドウを提供するクラスです。
    /// </summary>
    internal partial class PreviewWindow : Form {

        #region -- Static Fields --

        /// <summary>
        /// Non-null while a window is open; cleared in OnClosed.
        /// </summary>
        private static PreviewWindow _Instance;

        #endregion
        #region -- Instance Fields --

        private PreviewPanel _View;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Stores layout and settings for the panel and the window under the "PreviewWindow" key;
        /// Apply runs once both are bound.
        /// </summary>
        private ControlBinder _SkinConfig;

        #endregion
        #region == Life Cycle ==

        /// <summary>
        /// <see cref="PreviewWindow"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="tabPanel">
        /// プレビュー対象を提供する <see cref="TabPanel"/>。
        /// </param>
        public PreviewWindow(TabPanel tabPanel) {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            this.InitializeComponent();

            //
            // 設定を保存するコンポーネントを登録
            //
            _SkinConfig = new ControlBinder(AppContext.WindowStore, "PreviewWindow");
            _SkinConfig.Bind(_View);
            _SkinConfig.Bind(this);
            _SkinConfig.Apply();

            //
            // プレビュー表示要求ハンドラを登録
            //
            _View.TabControl = tabPanel;
            // The window title follows the tab control's focused item; the direct call with no
            // event data sets the title for the item focused right now.
            _View.TabControl.SelectionChanged += new GalleryPanel.SelectionHandler(_View_SelectionChanged);
            _View_SelectionChanged(null);
        }

        /// <summary>
        /// このウィンドウで使用されているすべてのリソースを
        /// 破棄します。
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            _View = new PreviewPanel();
            this.SuspendLayout();
            //
            // _View
            //
            _View.Dock = DockStyle.Fill;
            _View.Name = "_View";
            _View.ShowCommandButton = false;
            _View.ShowStatusBar = true;
            //
            // PreviewWindow
            //
            this.ClientSize = new Size(480, 420);
            this.Controls.Add(_View);
            this.Name = "PreviewWindow";
            this.Text = "プレビュー";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The handler is removed while _View.TabControl still refers to the tab control; clearing
        /// TabControl then unhooks the panel and empties the preview, and resetting _Instance lets
        /// Open build a new window.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
            _View.TabControl.SelectionChanged -= new GalleryPanel.SelectionHandler(_View_SelectionChanged);
            _View.TabControl = null;
            _Instance = null;
        }

        #endregion
        #region -- Public Methods --

        /// <summary>
        /// プレビューウィンドウが開いているかどうかを取得します。
        /// </summary>
        public static bool IsOpen {
            get { return _Instance != null; }
        }

        /// <summary>
        /// プレビューウィンドウを開きます。開いていれば前面に表示します。
        /// </summary>
        public static void Open(TabPanel tabPanel) {
            // Creates and shows the window only when none exists; an open one is just brought to
            // the front.
            if (_Instance == null) {
                _Instance = new PreviewWindow(tabPanel);
                _Instance.Show();
            }
            _Instance.Activate();
        }

        /// <summary>
        /// 別窓ボタンの要求に応じてプレビューウィンドウを表示します。
        /// </summary>
        public static void UpdateVisibility(TabPanel tabPanel) {
            // A null tab control opens nothing.
            if (tabPanel != null) {
                Open(tabPanel);
            }
        }

        #endregion

        /// <summary>
        /// With event data the title uses the event's item; called without it, it asks the tab
        /// control for the focused item. No item gives the plain title.
        /// </summary>
        private void _View_SelectionChanged(object sender, GalleryPanel.SelectionEventArgs e = null) {
            ThumbnailPanel _Item = (e != null) ? e.Item : _View.TabControl.GetSelectedItem();
            this.Text = (_Item == null) ? "プレビュー" : "プレビュー - " + _Item.Item.LocalFile.Name;
        }
    }

    /// <summary>
    /// 選択されたアイテムの画像をプレビュー表示するパネルです。
    /// </summary>
    internal partial class PreviewPanel : Panel, ControlBinder.ILayoutItem {

        #region -- Nested Classes --

        /// <summary>
        /// プレビュー画像を表示する <see cref="PictureBox"/> です。
        /// </summary>
        private partial class PreviewBox : PictureBox, IItemView, IContextMenuTarget {

            private EventHandler _ItemChanged;
            private ThumbnailPanel _Item;

            #region == Life Cycle ==

            public PreviewBox() {
                // Mono はダブルバッファ越しに 24 ビットの画像 (JPEG) を等倍で描くと何も出さない
                this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
                // The context menu is attached only when double-click is bound; without that
                // binding the right button steps to the previous item in PreviewPanel, so no menu
                // is attached.
                if (AppContext.Settings.IsDoubleClickBinded) {
                    this.ContextMenuStrip = new ContextMenuStrip();
                    FileContextMenu _MenuBuilder = new FileContextMenu();
                    _MenuBuilder.Selection = this;
                    _MenuBuilder.AttachToContextMenu(this.ContextMenuStrip);
                }
                else {
                    this.ContextMenu = null;
                }
                // Removed again in Dispose.
                AppContext.Settings.Changed += new EventHandler(Settings_Changed);
            }

            #endregion

            protected override void Dispose(bool disposing) {
                AppContext.Settings.Changed -= new EventHandler(Settings_Changed);
                base.Dispose(disposing);
            }

            /// <summary>
            /// 表示中のアイテムを取得または設定します。
            /// </summary>
            public ThumbnailPanel Item {
                get { return _Item; }
                set {
                    // Setting the item raises the interface's SelectionChanged, so an attached
                    // menu sees the new target.
                    _Item = value;
                    if (_ItemChanged != null) _ItemChanged(this, EventArgs.Empty);
                }
            }

            /// <summary>
            /// 表示中のアイテムのファイルを開きます。
            /// </summary>
            public void OpenCurrent() {
                _Item.OpenItemFile();
            }

            /// <summary>
            /// Keeps the menu in step with the setting: removed when the binding is off, built once
            /// when it is turned on and no menu exists yet.
            /// </summary>
            private void Settings_Changed(object sender, EventArgs e) {
                if (AppContext.Settings.IsDoubleClickBinded == false) {
                    this.ContextMenuStrip = null;
                }
                else if (this.ContextMenuStrip == null) {
                    this.ContextMenuStrip = new ContextMenuStrip();
                    FileContextMenu _MenuBuilder = new FileContextMenu();
                    _MenuBuilder.Selection = this;
                    _MenuBuilder.AttachToContextMenu(this.ContextMenuStrip);
                }
            }

            #region IItemView, IContextMenuTarget members

            string IItemView.SearchText {
                // Empty text when nothing is shown.
                get { return (_Item == null) ? String.Empty : _Item.SearchText; }
            }

            void IItemView.OpenSelected() {
                OpenCurrent();
            }

            event EventHandler IContextMenuTarget.SelectionChanged {
                add { _ItemChanged += value; }
                remove { _ItemChanged -= value; }
            }

            ThumbnailPanel[] IContextMenuTarget.GetSelectedItems() {
                // The selection is the single displayed item, or an empty array.
                return (_Item == null) ? new ThumbnailPanel[0] : new ThumbnailPanel[] { _Item };
            }

            #endregion
        }

        #endregion

        #region -- Instance Fields --

        private System.Windows.Forms.StatusBar _FileStatus;
        private System.Windows.Forms.StatusBarPanel _FileStatusFileText;
        private System.Windows.Forms.StatusBarPanel _FileStatusItemText;
        private System.Windows.Forms.StatusBarPanel _FileStatusMarkText;
        private Label _MessageLabel;
        private PreviewBox _PictureBox;
        /// <summary>
        /// Item whose file is shown; null after ClearPreview or when the tab control is removed.
        /// </summary>
        private ThumbnailPanel _CurrentItem;
        private StatusBarPanel _FileStatusProgressPanel;
        private TabPanel _TabControl;
        private Panel _ViewPanel;
        private PreviewToolStrip _CommandButton;
        /// <summary>
        /// Assigned only in ReadSettings, which _ShowImage relies on for its sizing switches.
        /// </summary>
        private PreviewOptions _PreviewOption;
        private bool _ShowStatusBar;
        private bool _ShowCommandButton;

        #endregion

        #region -- Properties --

        public event EventHandler ContentChanged;

        public void RaiseChanged(EventArgs e) {
            if (ContentChanged != null) ContentChanged(this, e);
        }

        /// <summary>
        /// 現在表示されているアイテムを取得します。
        /// </summary>
        public ThumbnailPanel CurrentItem {
            get { return _CurrentItem; }
        }

        /// <summary>
        /// プレビュー対象を提供する <see cref="TabPanel"/> を取得または設定します。
        /// </summary>
        public TabPanel TabControl {
            get { return _TabControl; }
            // Unhooks the previous tab control before hooking the new one so events never reach
            // this panel twice. The navigation strip follows the same control; null clears the
            // preview, and a new control immediately previews its focused item if it has one.
            set {
                if (_TabControl != null) {
                    _TabControl.SelectionChanged -= new GalleryPanel.SelectionHandler(_PreviewPane_ViewTargetPicked);
                    _TabControl.FileLoading -= new EventHandler(_PreviewPane_FileLoaded);
                }
                _TabControl = value;
                _CommandButton.Navigator = _TabControl;
                if (_TabControl == null) {
                    Preview(null);
                    return;
                }
                _TabControl.SelectionChanged += new GalleryPanel.SelectionHandler(_PreviewPane_ViewTargetPicked);
                _TabControl.FileLoading += new EventHandler(_PreviewPane_FileLoaded);
                ThumbnailPanel _SelectedItem = _TabControl.GetSelectedItem();
                if (_SelectedItem != null) {
                    Preview(_SelectedItem);
                }
            }
        }

        /// <summary>
        /// ビューの背景色を取得または設定します。
        /// </summary>
        [DefaultValue(typeof(Color), "Control")]
        public Color ViewBackColor {
            get { return _ViewPanel.BackColor; }
            set {
                _ViewPanel.BackColor = value;
                // Message text uses the inverted background colour: a back colour of (200, 100,
                // 50) gives text (55, 155, 205).
                _MessageLabel.ForeColor =
                    Color.FromArgb(value.R ^ 255, value.G ^ 255, value.B ^ 255);
            }
        }

        [DefaultValue(true)]
        public bool ShowStatusBar {
            // At design time the value lives in a field; at run time it maps to the strip's
            // FullScreenVisible switch.
            get {
                if (this.DesignMode) return _ShowStatusBar;
                return _CommandButton.FullScreenVisible;
            }
            set {
                if (this.DesignMode) {
                    _ShowStatusBar = value;
                    return;
                }
                _CommandButton.FullScreenVisible = value;
            }
        }

        [DefaultValue(true)]
        public bool ShowCommandButton {
            // At design time the value lives in a field; at run time it maps to the strip's
            // SeparateWindowVisible switch.
            get {
                if (this.DesignMode) return _ShowCommandButton;
                return _CommandButton.SeparateWindowVisible;
            }
            set {
                if (this.DesignMode) {
                    _ShowCommandButton = value;
                    return;
                }
                _CommandButton.SeparateWindowVisible = value;
            }
        }

        #endregion

        #region == Life Cycle ==

        public PreviewPanel() {
            // Design-time fields start true to match the DefaultValue attributes.
            _ShowStatusBar = _ShowCommandButton = true;

            this.InitializeComponent();
            _CommandButton.Font = SystemInformation.MenuFont;
        }

        private void InitializeComponent() {
            _PictureBox             = new PreviewBox();
            _FileStatus             = new System.Windows.Forms.StatusBar();
            _FileStatusFileText     = new System.Windows.Forms.StatusBarPanel();
            _FileStatusItemText     = new System.Windows.Forms.StatusBarPanel();
            _FileStatusProgressPanel = new System.Windows.Forms.StatusBarPanel();
            _FileStatusMarkText     = new System.Windows.Forms.StatusBarPanel();
            _MessageLabel           = new System.Windows.Forms.Label();
            _ViewPanel              = new System.Windows.Forms.Panel();
            _CommandButton          = new PreviewToolStrip();
            ((System.ComponentModel.ISupportInitialize)(_FileStatusFileText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_FileStatusItemText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_FileStatusProgressPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_FileStatusMarkText)).BeginInit();
            _ViewPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // _PictureBox
            //
            _PictureBox.Location = new System.Drawing.Point(129, 28);
            _PictureBox.Name = "_PictureBox";
            _PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            _PictureBox.TabIndex = 0;
            _PictureBox.TabStop = false;
            _PictureBox.Visible = false;
            _PictureBox.MouseDown += new MouseEventHandler(_PictureBox_MouseDown);
            _PictureBox.DoubleClick += new EventHandler(_PictureBox_DoubleClick);
            //
            // _FileStatus
            //
            _FileStatus.Location = new System.Drawing.Point(0, 78);
            _FileStatus.Name = "_FileStatus";
            _FileStatus.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
        _FileStatusFileText,
        _FileStatusItemText,
        _FileStatusProgressPanel,
        _FileStatusMarkText});
            _FileStatus.ShowPanels = true;
            _FileStatus.Size = new System.Drawing.Size(200, 22);
            _FileStatus.SizingGrip = false;
            _FileStatus.TabIndex = 0;
            _FileStatus.Text = "_FileStatus";
            //
            // _FileStatusFileText
            //
            this._FileStatusFileText.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // _FileStatusItemText
            //
            this._FileStatusItemText.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // _FileStatusProgressPanel
            //
            this._FileStatusProgressPanel.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
            //
            // _FileStatusMarkText
            //
            this._FileStatusMarkText.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this._FileStatusMarkText.Width = 10;
            //
            // _MessageLabel
            //
            _MessageLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _MessageLabel.Location = new System.Drawing.Point(0, 0);
            _MessageLabel.Name = "_MessageLabel";
            _MessageLabel.Size = new System.Drawing.Size(229, 78);
            _MessageLabel.TabIndex = 0;
            _MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            _MessageLabel.Visible = false;
            _MessageLabel.MouseDown += new MouseEventHandler(_PictureBox_MouseDown);
            //
            // _ViewPanel
            //
            _ViewPanel.AutoScroll = true;
            _ViewPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _ViewPanel.Controls.Add(_PictureBox);
            _ViewPanel.Controls.Add(_MessageLabel);
            _ViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _ViewPanel.Location = new System.Drawing.Point(0, 138);
            _ViewPanel.Name = "_ViewPanel";
            _ViewPanel.Size = new System.Drawing.Size(200, -60);
            _ViewPanel.TabIndex = 0;
            _ViewPanel.MouseDown += new MouseEventHandler(_PictureBox_MouseDown);
            //
            // _CommandButton
            //
            _CommandButton.FullScreenVisible = true;
            _CommandButton.Location = new System.Drawing.Point(0, 0);
            _CommandButton.Name = "_CommandButton";
            _CommandButton.SeparateWindowVisible = true;
            _CommandButton.Size = new System.Drawing.Size(200, 28);
            _CommandButton.TabIndex = 0;
            _CommandButton.Navigator = null;
            _CommandButton.SettingsChanged += new EventHandler(_CommandButton_SettingsChanged);
            //
            // PreviewPanel
            //
            this.Controls.Add(_ViewPanel);
            this.Controls.Add(_FileStatus);
            this.Controls.Add(_CommandButton);
            this.MouseDown += new MouseEventHandler(_PictureBox_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(_FileStatusFileText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_FileStatusItemText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_FileStatusProgressPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_FileStatusMarkText)).EndInit();
            _ViewPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The current image is disposed together with the panel.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing && _PictureBox.Image != null) {
                _PictureBox.Image.Dispose();
            }
        }

        #endregion
        #region -- Private Methods --

        /// <summary>
        /// 表示中の画像を表示領域に合わせて配置します。
        /// </summary>
        private void _ShowImage() {
            // Hides the message, then sizes and centres the picture box inside the view panel. A
            // 10-pixel margin is taken off each axis of the view; when no height remains, the
            // picture box is collapsed to zero height.
            _MessageLabel.Visible = false;

            Size _Viewport;
            Int32 _Width, _Height;

            if (_PictureBox.Image == null) return;

            _Viewport = _ViewPanel.Size;
            _Viewport -= new Size(10, 10);
            if (_Viewport.Height <= 0) {
                _PictureBox.Height = 0;
                return;
            }

            _PictureBox.Visible = true;

            // 縦横比を一致させ，領域内に収まる最大の長方形を求める．

            float _AspectRate = ((float)_PictureBox.Image.Width / (float)_PictureBox.Image.Height);
            float _ViewAspectRate = ((float)_Viewport.Width / (float)_Viewport.Height);

            // Shrinking applies when AutoSizeChangeSmall is on and the image exceeds the viewport
            // on either axis; enlarging applies when AutoSizeChangeBig is on and the image is
            // smaller on both axes.
            bool _CanAutoShrinkMinimum = _PreviewOption.AutoSizeChangeSmall &&
                (_Viewport.Width < _PictureBox.Image.Width || _Viewport.Height < _PictureBox.Image.Height);

            bool _CanAutoShrinkMaximum = _PreviewOption.AutoSizeChangeBig &&
                (_PictureBox.Image.Width < _Viewport.Width && _PictureBox.Image.Height < _Viewport.Height);


            // Fits the largest rectangle with the image's aspect ratio into the viewport. An
            // 800x600 image in a 400x300 viewport has equal ratios and becomes 400x300; a 200x400
            // image there has ratio 0.5, below 1.33, so it becomes 150x300. Otherwise the image
            // keeps its own size.
            if (_CanAutoShrinkMaximum || _CanAutoShrinkMinimum) {
                if (_AspectRate < _ViewAspectRate) {
                    _Height = _Viewport.Height;
                    _Width = (Int32)(_Viewport.Height * _AspectRate);
                }
                else {
                    // _AspectRate >= _ViewAspectRate
                    _Width = _Viewport.Width;
                    _Height = (Int32)(_Viewport.Width / _AspectRate);
                }
            }
            else {
                _Height = _PictureBox.Image.Height;
                _Width = _PictureBox.Image.Width;
            }

            // 求めた長方形を表示領域中央に表示．

            Size _PictureBoxSize = _ViewPanel.Size;
            Point _PictureBoxLocation = new Point();
            // Centring uses the full view panel size, not the reduced viewport: a 400x300 result
            // in a 410x310 panel sits at (5,5). Negative offsets for oversized images are clamped
            // to 0 so the top-left corner stays reachable by scrolling.
            _PictureBoxLocation.X = (_PictureBoxSize.Width - _Width) / 2;
            _PictureBoxLocation.Y = (_ViewPanel.Size.Height - _Height) / 2;

            _PictureBoxLocation.X = (_PictureBoxLocation.X < 0) ? 0 : _PictureBoxLocation.X;
            _PictureBoxLocation.Y = (_PictureBoxLocation.Y < 0) ? 0 : _PictureBoxLocation.Y;

            // Layout of the whole form is suspended around the bounds change.
            this.TopLevelControl.SuspendLayout();
            _PictureBox.Bounds = new Rectangle(_PictureBoxLocation, new Size(_Width, _Height));
            this.TopLevelControl.ResumeLayout();
        }

        /// <summary>
        /// 表示中のアイテムの画像をファイルから読み込み直します。
        /// </summary>
        private void _ReloadImage() {
            // Nothing to load without a current item.
            if (_CurrentItem == null) return;

            // The old image is kept until the new one is in place so it can be disposed
            // afterwards.
            Image _OldImage = _PictureBox.Image;
            FileInfo _File = _CurrentItem.Item.LocalFile;
            try {
                // The file is read completely under the shared lock and closed again before
                // decoding, so the image holds no handle on it; the memory stream is left open for
                // the image's lifetime.
                lock (SharedLocks.SharedLock) {
                    _PictureBox.Image = Image.FromStream(new MemoryStream(File.ReadAllBytes(_File.FullName)));
                }
                // Refresh updates the cached FileInfo so Length reflects the file as it was just
                // read.
                _File.Refresh();
                _FileStatusFileText.Text = _File.Name;
                _FileStatusItemText.Text = _PictureBox.Image.Width + " × " + _PictureBox.Image.Height;
                // Byte count with group separators, e.g. 1234567 becomes "1,234,567byte" under a
                // culture that groups with commas.
                _FileStatusProgressPanel.Text = _File.Length.ToString("#,##0") + "byte";
                _FileStatusMarkText.Text = _CurrentItem.Item.Label;
                _ShowImage();
            }
            catch (IOException) {
                // A read failure shows a message instead of the image; _ShowMessage also clears
                // the box's image.
                _ShowMessage("File Not Found");
            }
            catch (ArgumentException) {
                // Data that Image.FromStream cannot decode raises ArgumentException.
                _ShowMessage("Not an Image File");
            }
            // After success or failure the previous image is disposed, unless it is still the one
            // displayed.
            if (_OldImage != null && _OldImage != _PictureBox.Image) {
                _OldImage.Dispose();
            }
        }

        /// <summary>
        /// Replaces the image with a centred message and blanks the name and size panels; the
        /// byte-size and label panels keep their earlier text.
        /// </summary>
        private void _ShowMessage(string message) {
            _PictureBox.Visible = false;
            _PictureBox.Image = null;

            _MessageLabel.Visible = true;
            _MessageLabel.Text = message;
            _FileStatusFileText.Text = "---";
            _FileStatusItemText.Text = "---";
        }

        #endregion
        #region -- Public Methods --

        /// <summary>
        /// プレビュー表示を消去します。
        /// </summary>
        public void ClearPreview() {
            Preview(null);
        }

        /// <summary>
        /// 指定したアイテムの画像をプレビュー表示します。
        /// </summary>
        public void Preview(ThumbnailPanel item) {
            // The box's Item is updated too, so its context menu targets the same thumbnail. Null
            // clears the display and disposes the old image once it has been detached.
            _CurrentItem = item;
            _PictureBox.Item = item;
            if (item != null) {
                _ReloadImage();
                return;
            }
            Image _OldImage = _PictureBox.Image;
            _ShowMessage(String.Empty);
            if (_OldImage != null) {
                _OldImage.Dispose();
            }
        }

        #endregion

        #region == Event Handler ==

        /// <summary>
        /// Re-fits the image only while one is shown.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            if (_PictureBox.Visible) {
                this._ShowImage();
            }
        }

        /// <summary>
        /// 別スレッドからの非同期コールにより呼ばれます。
        /// </summary>
        private void _PreviewPane_FileLoading(object sender, EventArgs e) {
            if (this.InvokeRequired) {
                this.BeginInvoke(new MethodInvoker(_PreviewPane_FileLoaded));
                return;
            }
            this._PreviewPane_FileLoaded();
        }

        /// <summary>
        /// <see cref="TabPanel"/> の選択変更イベントハンドラです。
        /// </summary>
        private void _PreviewPane_ViewTargetPicked(object sender, GalleryPanel.SelectionEventArgs e) {
            // Selection changes are ignored while the panel is hidden; a null item clears the
            // preview.
            if (this.Visible) {
                if (e.Item != null) {
                    Preview(e.Item);
                    return;
                }
                Preview(null);
            }
        }

        /// <summary>
        /// ファイル読み込みイベントハンドラです。
        /// </summary>
        private void _PreviewPane_FileLoaded(object sender, EventArgs e) {
            // When called from another thread, the call is re-run on the UI thread with Invoke,
            // which waits for it to finish, before the current item's file is reloaded.
            if (this.InvokeRequired) {
                this.Invoke(new EventHandler(_PreviewPane_FileLoaded), new object[] { sender, e });
                return;
            }
            _ReloadImage();
        }

        private void _PreviewPane_FileLoaded() {
            _ReloadImage();
        }

        private void _PictureBox_MouseDown(object sender, MouseEventArgs e) {
            // Click navigation needs a tab control and a current item and works only when
            // double-click is not bound; left moves to the next item and right to the previous,
            // across page ends. The handler serves the picture box, the message label, the view
            // panel and the panel itself.
            if (_TabControl == null || _CurrentItem == null || AppContext.Settings.IsDoubleClickBinded) return;

            switch (e.Button) {
                case MouseButtons.Left:
                    _TabControl.SelectNext();
                    break;

                case MouseButtons.Right:
                    _TabControl.SelectPrevious();
                    break;
            }
        }

        private void _PictureBox_DoubleClick(object sender, EventArgs e) {
            // The opposite setting: with double-click bound, double-clicking the picture opens the
            // current item's file.
            if (_TabControl == null || _CurrentItem == null || AppContext.Settings.IsDoubleClickBinded == false) return;

            _CurrentItem.OpenItemFile();
        }

        /// <summary>
        /// A toolbar setting change may ask for the separate window, which opens only when a tab
        /// control is attached, and then notifies ContentChanged listeners.
        /// </summary>
        private void _CommandButton_SettingsChanged(object sender, EventArgs e) {
            PreviewWindow.UpdateVisibility(_TabControl);
            RaiseChanged(EventArgs.Empty);
        }

        #endregion

        #region ILayoutItem members

        /// <summary>
        /// Options come from the application settings store rather than the binder passed in; the
        /// same options object feeds the command strip and _ShowImage.
        /// </summary>
        void ControlBinder.ILayoutItem.ReadSettings(SettingsBinder binder) {
            _PreviewOption = new PreviewOptions(AppContext.AppSettingsStore);
            _CommandButton.Options = _PreviewOption;
        }

        void ControlBinder.ILayoutItem.WriteSettings(SettingsBinder binder) {
            // Saves the options read in ReadSettings.
            _PreviewOption.Save();
        }

        #endregion
    }
}
