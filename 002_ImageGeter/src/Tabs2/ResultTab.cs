using System;
using System.Windows.Forms;
using App.Downloads;
using App.Settings2;
namespace Tabs2
{
    /// <summary>
    /// リストビューページ
    /// </summary>
    class ResultTab : TabPage
    {
        /// <summary>
        /// リストビュー
        /// </summary>
        private GalleryPanel m_panel;

        /// <summary>
        /// リストビュー
        /// </summary>
        public GalleryPanel ContentPanel
        {
            get { return this.m_panel; }
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="始端">始端</param>
        /// <param name="item数">item</param>
        /// <param name="menu">サムネイルのメニュー</param>
        public ResultTab(int 始端, int item数, FileContextMenu menu)
        {
            this.m_panel = new GalleryPanel(始端, item数, menu);
            this.m_panel.Dock = DockStyle.Fill;
            this.Text = (始端 + 1) + " - " + (始端 + item数);
            this.Controls.Add(this.m_panel);
        }

        /// <summary>
        /// リソース解放
        /// </summary>
        /// <param name="disposing">disposing</param>
        protected override void Dispose(bool disposing)
        {            
            base.Dispose(disposing);
            if (disposing == true)
            {
                this.m_panel.Dispose();
            }            
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            this.m_panel.IsVisible = Visible;
 	        base.OnVisibleChanged(e);
        }
    } // class ResultTab
} // namespace Tabs2
