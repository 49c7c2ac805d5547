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
        private GalleryPanel m_lv;

        /// <summary>
        /// リストビュー
        /// </summary>
        public GalleryPanel ContentPanel
        {
            get { return this.m_lv; }
        }

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="始端">始端</param>
        /// <param name="item数">item</param>
        /// <param name="predata">predata</param>
        public ResultTab(int 始端, int item数, FileContextMenu predata)
        {
            this.m_lv = new GalleryPanel(始端, item数, predata);
            this.m_lv.Dock = DockStyle.Fill;
            this.Text = (始端 + 1) + " - " + (始端 + item数);
            this.Controls.Add(this.m_lv);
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
                this.m_lv.Dispose();
            }            
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            this.m_lv.IsVisible = Visible;
 	        base.OnVisibleChanged(e);
        }
    } // class ResultTab
} // namespace Tabs2
