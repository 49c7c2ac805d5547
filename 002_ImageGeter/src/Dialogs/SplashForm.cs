/*
 * A borderless, topmost splash window that shows an AboutPanel inside a bordered panel, with a
 * loading line below it. The constructor places the window horizontally centred and a quarter of
 * the way down the primary screen. SetLoadingText updates that line and repaints the window at
 * once.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// 起動時に表示するスプラッシュ
    /// </summary>
    class SplashForm : Form
    {

        /// <summary>
        /// コンポーネントを格納する
        /// </summary>
        System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Panel1
        /// </summary>
        System.Windows.Forms.Panel borderPanel;

        /// <summary>
        /// メッセージ
        /// </summary>
        System.Windows.Forms.Label loadingMessage;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// コントロールの初期設定
        /// </summary>
        private void InitializeComponent()
        {
            this.borderPanel = new System.Windows.Forms.Panel();
            this.loadingMessage = new System.Windows.Forms.Label();
            this.borderPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _BorderPanel
            // 
            this.borderPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.borderPanel.Controls.Add(this.loadingMessage);
            this.borderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.borderPanel.Location = new System.Drawing.Point(0, 0);
            this.borderPanel.Name = "_BorderPanel";
            this.borderPanel.Size = new System.Drawing.Size(292, 273);
            this.borderPanel.TabIndex = 5;
            // 
            // _LoadingMessage
            // 
            this.loadingMessage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.loadingMessage.Font = new System.Drawing.Font("ＭＳ Ｐゴシック", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.loadingMessage.Location = new System.Drawing.Point(16, 136);
            this.loadingMessage.Name = "_LoadingMessage";
            this.loadingMessage.Size = new System.Drawing.Size(304, 16);
            this.loadingMessage.TabIndex = 6;
            // 
            // StartForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(344, 152);
            this.ControlBox = false;
            this.Controls.Add(this.borderPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "StartForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Start";
            this.TopMost = true;
            this.borderPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// 起動時に表示するフォーム
        /// </summary>
        public SplashForm(AboutPanel panel)
        {
            //
            // Windows フォーム デザイナ サポートに必要
            //
            InitializeComponent();

            // 外部で作ったパネルを追加する
            borderPanel.Controls.Add(panel);

            // 表示位置を算出して
            Point pt;
            Rectangle srect = Screen.PrimaryScreen.Bounds;
            // StartPosition is Manual, so this Location is used. Example: a 1920x1080 screen with
            // the 344x152 borderless window gives x = (1920 - 344) / 2 = 788 and y = (1080 - 152)
            // / 4 = 232.
            pt = new Point((srect.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 4);


            // 表示する
            this.Location = pt;

        }

        /// <summary>
        /// ログメッセージの表示をする
        /// </summary>
        /// <param name="text"></param>
        public void SetLoadingText(string text)
        {
            loadingMessage.Text = "Loading .... " + text;
            // Refresh repaints right away, so the new text is drawn without waiting for the
            // message loop to paint.
            this.Refresh();
        }
    }
}
