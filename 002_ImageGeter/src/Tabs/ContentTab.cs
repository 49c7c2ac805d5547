using System.Windows.Forms;

namespace Tabs
{
    /// <summary>
    /// 一覧パネルを表示するタブ
    /// </summary>
    partial class ContentTab : TabPage
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="e">表示する管理オブジェクト</param>
        /// <param name="x">パネルに渡す設定</param>
        public ContentTab(Models.DownloadManager e, bool x)
        {
            bia();
            StatisticsPanel panel = new StatisticsPanel(e, x);
            panel.Dock = DockStyle.Fill;
            this.Controls.Add(panel);
        }

        private void bia()
        {
            this.Text = "統計";
            this.UseVisualStyleBackColor = true;
        }
    }
}
