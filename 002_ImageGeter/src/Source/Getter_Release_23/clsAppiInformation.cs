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
        /// イメージリスト
        /// </summary>
        private IconMenuItem iconMenuItem;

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
            dew();
        }

        /// <summary>
        /// 最小化されたとき通知アイコンに切り替える
        /// </summary>
        private void OnMainFormResize(object e, EventArgs x)
        {
            if (mainForm.WindowState == FormWindowState.Minimized
                && Core.AppContext.Settings.anm)
            {
                mainForm.Visible = false;
                notifyIcon.Visible = true;
            }
        }

        /// <summary>
        /// メインウインドウを表示する
        /// </summary>
        private void OnNotifyIconDoubleClick(object e, EventArgs x)
        {
            ShowMainForm();
        }

        /// <summary>
        /// メインウインドウを表示する
        /// </summary>
        private void OnShowMenuClick(object e, EventArgs x)
        {
            ShowMainForm();
        }

        /// <summary>
        /// バージョン情報表示
        /// </summary>
        private void OnVersionMenuClick(object e, EventArgs x)
        {
            new BrowserSettingsForm().ShowDialog(mainForm);
        }

        /// <summary>
        /// メインウインドウを表示する
        /// </summary>
        private void ShowMainForm()
        {
            mainForm.Visible = true;
            mainForm.WindowState = FormWindowState.Normal;
            notifyIcon.Visible = false;
        }
    }
}
