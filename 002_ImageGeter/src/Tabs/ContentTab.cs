/*
 * A tab page titled 統計 that holds one StatisticsPanel, built from the given manager and reset
 * flag.
 */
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
        /// <param name="manager">表示する管理オブジェクト</param>
        /// <param name="canReset">パネルに渡す設定</param>
        public ContentTab(Models.DownloadManager manager, bool canReset)
        {
            InitializeComponent();
            StatisticsPanel panel = new StatisticsPanel(manager, canReset);
            // Fill docking lets the panel take the whole tab page.
            panel.Dock = DockStyle.Fill;
            this.Controls.Add(panel);
        }

        private void InitializeComponent()
        {
            this.Text = "統計";
            this.UseVisualStyleBackColor = true;
        }
    }
}
