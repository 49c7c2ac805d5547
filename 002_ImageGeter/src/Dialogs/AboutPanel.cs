using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Dialogs
{
    /// <summary>
    /// バージョン情報
    /// </summary>
    partial class AboutPanel : UserControl
    {
        /// <summary>
        /// ステータスバーサイズ
        /// </summary>
        int statusBarSize;

        /// <summary>
        /// 初期サイズ
        /// </summary>
        Size initialSize;

        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Versionの表示
        /// </summary>
        private System.Windows.Forms.Label versionLabel;

        /// <summary>
        /// Versionに対しての注意書
        /// </summary>
        private System.Windows.Forms.Label noticeLabel;

        /// <summary>
        /// ビルド番号
        /// </summary>
        private System.Windows.Forms.Label buildLabel;

        /// <summary>
        /// LinkLabel1
        /// </summary>
        private System.Windows.Forms.LinkLabel linkLabel;

        /// <summary>
        /// 著作権の表示
        /// </summary>
        private System.Windows.Forms.Label copyrightLabel;

        /// <summary>
        /// マスコットファイル
        /// </summary>
        private System.Windows.Forms.PictureBox mascotPicture;

        /// <summary>
        /// アプリケーション名
        /// </summary>
        private System.Windows.Forms.Label productNameLabel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AboutPanel()
        {
            InitializeComponent();

            // Size is captured right after InitializeComponent (340x126), and ShowDialog lays out
            // its dialog from this value rather than the current size.
            initialSize = Size;

            productNameLabel.Text = Application.ProductName;
            System.Diagnostics.FileVersionInfo version = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            buildLabel.Text = "Build  "
                        + version.FileMajorPart.ToString() + "."
                        + version.FileMinorPart.ToString() + "."
                        + version.FileBuildPart.ToString();

            noticeLabel.Text = "Release";
        }


        /// <summary>
        /// Version表示文字列を取得・設定します
        /// </summary>
        public string Version
        {
            get
            {
                // Skips the nine characters of the "Version  " prefix that the setter and
                // InitializeComponent put in front.
                return versionLabel.Text.Substring(9);
            }
            set
            {
                versionLabel.Text = "Version  " + value;
            }
        }

        /// <summary>
        /// 使用中のリソースを解放します
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();

            base.Dispose(disposing);
        }
    }
}

namespace Dialogs
{
    partial class AboutPanel
    {
        /// <summary>
        /// 作者のWebサイト
        /// </summary>
        public string WebSite
        {
            get { return linkLabel.Text; }
            set { linkLabel.Text = value; }
        }

        /// <summary>
        /// 作成した年
        /// </summary>
        public int CreatedYear
        {
            get { return createdYear; }
            set
            {
                createdYear = value;
                copyrightLabel.Text = "Copyright (C) " + value + " " + Application.ProductName;
            }
        }
        int createdYear;

        /// <summary>
        /// アプリケーションのアイコン
        /// </summary>
        public Image AppIconImage
        {
            get { return mascotPicture.Image; }
            set { mascotPicture.Image = value; }
        }

        /// <summary>
        /// パネルをダイアログに載せて表示します
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (Form form = new Form())
            {
                Button ok = new Button();
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                // With the 340x126 size the button lands at (252, 130), inside the 32 pixel strip
                // that the client size adds below the panel.
                ok.Location = new Point(initialSize.Width - 88, initialSize.Height + 4);
                form.Text = "バージョン情報";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = form.MinimizeBox = form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new Size(initialSize.Width, initialSize.Height + 32);
                // OK acts as both Accept and Cancel button, so Enter and Esc both close the dialog
                // with DialogResult.OK.
                form.AcceptButton = form.CancelButton = ok;
                // Adding the panel moves it into this form, and disposing the form at the end of
                // the using block also disposes its child controls, this panel included.
                form.Controls.Add(this);
                form.Controls.Add(ok);
                return form.ShowDialog(owner);
            }
        }

        private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The target is the link label's own text, as set through WebSite.
            Core.ProcessLauncher.OpenInPreferredBrowser(WebSite);
        }

        /// <summary>
        /// コントロールの初期設定
        /// </summary>
        private void InitializeComponent()
        {
            mascotPicture = new PictureBox();
            productNameLabel = new Label();
            versionLabel = new Label();
            noticeLabel = new Label();
            buildLabel = new Label();
            linkLabel = new LinkLabel();
            copyrightLabel = new Label();
            SuspendLayout();
            mascotPicture.Location = new Point(12, 12);
            mascotPicture.Size = new Size(48, 48);
            mascotPicture.SizeMode = PictureBoxSizeMode.CenterImage;
            productNameLabel.Font = new Font("ＭＳ Ｐゴシック", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 128);
            productNameLabel.Location = new Point(72, 10);
            productNameLabel.Size = new Size(256, 24);
            versionLabel.Location = new Point(74, 40);
            versionLabel.Size = new Size(150, 16);
            versionLabel.Text = "Version  ";
            noticeLabel.Location = new Point(230, 40);
            noticeLabel.Size = new Size(98, 16);
            buildLabel.Location = new Point(74, 58);
            buildLabel.Size = new Size(254, 16);
            linkLabel.Location = new Point(74, 78);
            linkLabel.Size = new Size(254, 16);
            linkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(OnLinkClicked);
            copyrightLabel.Location = new Point(74, 98);
            copyrightLabel.Size = new Size(254, 16);
            Controls.AddRange(new Control[] { mascotPicture, productNameLabel, versionLabel, noticeLabel, buildLabel, linkLabel, copyrightLabel });
            Name = "AboutPanel";
            Size = new Size(340, 126);
            ResumeLayout(false);
        }
    }
}
