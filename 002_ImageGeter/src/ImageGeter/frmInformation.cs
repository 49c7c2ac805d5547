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
            dev();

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
        /// <param name="e">マネージ リソースを破棄する場合は true</param>
        protected override void Dispose(bool e)
        {
            if (e && components != null) components.Dispose();

            base.Dispose(e);
        }
    }
}
