/*
 * Pairs the main window with a tray icon. When the owner form is minimized and the tray setting is
 * on, the form is hidden and the icon is shown. Double-clicking the icon, or choosing its show
 * menu item, brings the form back and hides the icon again. The icon's menu also toggles TopMost
 * on the form and opens the version dialog. OwnerForm must be set for any of this to work, because
 * the Resize handler is attached there.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using App.Browser;
using App.Settings2;

namespace Icons2
{
    /// <summary>
    /// 情報の表示
    /// </summary>
    partial class TrayHost : Component
    {
        /// <summary>
        /// メインウインドウ
        /// </summary>
        private Form mainForm;

        /// <summary>
        /// 通知アイコン
        /// </summary>
        private NotifyIcon notifyIcon;

        /// <summary>
        /// ウインドウを表示するメニュー
        /// </summary>
        private IconMenuItem showMenuItem;

        /// <summary>
        /// 複数のコントロールを格納する場合に使用します
        /// </summary>
        private IContainer components;

        /// <summary>
        /// 通知アイコン用のショートカットメニュー
        /// </summary>
        private ContextMenuStrip contextMenu;

        /// <summary>
        /// メニューのバージョン情報
        /// </summary>
        private ToolStripMenuItem versionMenuItem;

        /// <summary>
        /// WindowTop
        /// </summary>
        private ToolStripMenuItem windowTopMenuItem;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TrayHost()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 最小化されたとき通知アイコンに切り替える
        /// </summary>
        private void OnMainFormResize(object sender, EventArgs e)
        {
            // When the tray setting is off, minimizing leaves the form as it is.
            if (mainForm.WindowState == FormWindowState.Minimized
                && Core.AppContext.Settings.InTaskTryEnable)
            {
                mainForm.Visible = false;
                notifyIcon.Visible = true;
            }
        }

        /// <summary>
        /// メインウインドウを表示する
        /// </summary>
        private void OnNotifyIconDoubleClick(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        /// <summary>
        /// メインウインドウを表示する
        /// </summary>
        private void OnShowMenuClick(object sender, EventArgs e)
        {
            ShowMainForm();
        }

        /// <summary>
        /// バージョン情報表示
        /// </summary>
        private void OnVersionMenuClick(object sender, EventArgs e)
        {
            // A new dialog is created on each click and owned by the main window.
            new AboutBox().ShowDialog(mainForm);
        }

        /// <summary>
        /// メインウインドウを表示する
        /// </summary>
        private void ShowMainForm()
        {
            // WindowState is restored before Visible is set, so the form reappears at normal size
            // rather than minimized.
            mainForm.WindowState = FormWindowState.Normal;
            mainForm.Visible = true;
            notifyIcon.Visible = false;
        }
    }
}

namespace Icons2
{
    partial class TrayHost
    {
        /// <summary>
        /// 通知アイコンを表示するウインドウ
        /// </summary>
        public Form OwnerForm
        {
            get { return mainForm; }
            set
            {
                // The handler moves from the old form to the new one; assigning null only detaches
                // it.
                if (mainForm != null) mainForm.Resize -= OnMainFormResize;
                mainForm = value;
                if (mainForm != null) mainForm.Resize += OnMainFormResize;
            }
        }

        /// <summary>
        /// 通知アイコンとメニューを作ります
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            notifyIcon = new NotifyIcon(components);
            contextMenu = new ContextMenuStrip(components);
            showMenuItem = new IconMenuItem("ウインドウを表示(&S)", IconCatalog.MenuIcon.App);
            windowTopMenuItem = new ToolStripMenuItem("常に手前に表示(&T)");
            versionMenuItem = new ToolStripMenuItem("バージョン情報(&A)");
            showMenuItem.Font = new System.Drawing.Font(showMenuItem.Font, System.Drawing.FontStyle.Bold);
            showMenuItem.Click += new EventHandler(OnShowMenuClick);
            windowTopMenuItem.CheckOnClick = true;
            windowTopMenuItem.CheckedChanged += delegate { mainForm.TopMost = windowTopMenuItem.Checked; };
            versionMenuItem.Click += new EventHandler(OnVersionMenuClick);
            contextMenu.Items.AddRange(new ToolStripItem[] { showMenuItem, windowTopMenuItem, new ToolStripSeparator(), versionMenuItem });
            notifyIcon.ContextMenuStrip = contextMenu;
            notifyIcon.Icon = System.Drawing.Icon.FromHandle(((System.Drawing.Bitmap)IconCatalog.GetImage(IconCatalog.MenuIcon.App)).GetHicon());
            notifyIcon.Text = Application.ProductName;
            notifyIcon.DoubleClick += new EventHandler(OnNotifyIconDoubleClick);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the container also disposes the notify icon and the context menu created
            // with it.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
    }
}
