using System;
using System.Windows.Forms;
using Icons2;
using Model;
using Tabs2;
// ------------------------------------------------------------------------ //
namespace Preview
{
    /// <summary>
    /// プレビュー用のツールストリップです
    /// </summary>
    class PreviewToolStrip : ToolStrip
    {
        #region イベント
        /// <summary>
        /// 別窓ボタンがクリックされた時に発生します
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// SettingsChanged を発生させるメソッドです
        /// </summary>
        /// <param name="e">e</param>
        public void RaiseSettingsChanged(EventArgs e)
        {
            if (this.SettingsChanged != null)
                this.SettingsChanged(this, e);
        }
        #endregion

        #region フィールド
        /// <summary>
        /// プロパティ「拡大モード」を格納
        /// </summary>
        private PreviewOptions m_オプション;

        /// <summary>
        /// タブパネル
        /// </summary>
        private TabPanel m_ナビゲータ;

        /// <summary>
        /// 全画面表示
        /// </summary>
        private ToolStripButton m_全画面表示;

        /// <summary>
        /// スライドショー
        /// </summary>
        private ToolStripButton m_スライドショー;

        /// <summary>
        /// 広化
        /// </summary>
        private ToolStripButton m_広化;

        /// <summary>
        /// 狭め
        /// </summary>
        private ToolStripButton m_狭小;

        /// <summary>
        /// 最初へ行く
        /// </summary>
        private ToolStripButton m_最初へ;

        /// <summary>
        /// 最後へ行く
        /// </summary>
        private ToolStripButton m_最後へ;

        /// <summary>
        /// 自動スライド表示タイマー
        /// </summary>
        private Timer m_スライドタイマー;

        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components;

        private ToolStripButton m_前へ;

        private ToolStripButton m_次へ;

        /// <summary>
        /// 別窓
        /// </summary>
        private ToolStripButton m_別窓;
        #endregion

        [System.ComponentModel.DefaultValue(null)]
        public PreviewOptions Options
        {
            get
            {
                return this.m_オプション;
            }
            set
            {
                this.m_オプション = value;
                this.m_広化.Checked = this.m_オプション.AutoSizeChangeBig;
                this.m_狭小.Checked = this.m_オプション.AutoSizeChangeSmall;
            }

        }

        public bool FullScreenVisible
        {
            get 
            { 
                return this.m_全画面表示.Visible; 
            }
            set 
            { 
                this.m_全画面表示.Visible = value;
            }
        }

        public bool SeparateWindowVisible
        {
            get
            {
                return this.m_別窓.Visible;
            }
            set
            {
                this.m_別窓.Visible = value;
            }
        }

        /// <summary>
        /// タブパネル
        /// </summary>
        public TabPanel Navigator
        {
            get { return this.m_ナビゲータ; }
            set
            {
                this.m_ナビゲータ = value;
                this.m_スライドショー.Enabled = this.m_最初へ.Enabled = this.m_前へ.Enabled = this.m_次へ.Enabled = this.m_最後へ.Enabled = (value != null);
                if (value == null)
                {
                    this.m_スライドショー.Checked = false;
                    this.m_スライドタイマー.Enabled = false;
                }
            }
        }

        public PreviewToolStrip()
        {
            components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(100, 28);
            this.m_スライドタイマー = new Timer(components);
            this.m_スライドタイマー.Tick += new EventHandler(this.スライドタイマーが経過した);


            m_全画面表示 = new ToolStripButton();
            m_全画面表示.Text = "全画面";
            m_全画面表示.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.FullScreen);
            m_全画面表示.ToolTipText = "このウィンドウを全画面表示にします";
            m_全画面表示.Click += new System.EventHandler(this.全画面がクリックされた);
            m_全画面表示.CheckOnClick = true;

            m_スライドショー = new ToolStripButton();
            m_スライドショー.Text = "ｽﾗｲﾄﾞｼｮｰ";
            m_スライドショー.Enabled = false;
            m_スライドショー.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.SlideShow);
            m_スライドショー.ToolTipText = "収集データのスライドショーを開始します";
            m_スライドショー.Click += new System.EventHandler(this.スライドショーがクリックされた);
            m_スライドショー.CheckOnClick = true;
            
            m_広化 = new ToolStripButton();
            m_広化.Text = "拡大表示";
            m_広化.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.BigSize);
            m_広化.ToolTipText = "画像をウィンドウサイズへ自動的に拡大します";
            m_広化.Click += new System.EventHandler(this.広化がクリックされた);
            m_広化.CheckOnClick = true;
            
            m_狭小 = new ToolStripButton();
            m_狭小.Text = "縮小表示";
            m_狭小.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.SmallSize);
            m_狭小.ToolTipText = "画像をウィンドウサイズへ自動的に縮小します";
            m_狭小.Click += new System.EventHandler(this.狭小がクリックされた);
            m_狭小.CheckOnClick = true;

            m_最初へ = new ToolStripButton();
            m_最初へ.Text = "最初へ";
            m_最初へ.Enabled = false;
            m_最初へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.MoveFirst);
            m_最初へ.ToolTipText = "先頭の収集データを表示します";
            m_最初へ.Click += new System.EventHandler(this.最初へがクリックされた);

            m_最後へ = new ToolStripButton();
            m_最後へ.Text = "最後へ";
            m_最後へ.Enabled = false;
            m_最後へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.MoveLast);
            m_最後へ.ToolTipText = "最後の収集データを表示します";
            m_最後へ.Click += new System.EventHandler(this.最後へがクリックされた);

            m_別窓 = new ToolStripButton();
            m_別窓.Text = "別窓";
            m_別窓.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.NewWindow);
            m_別窓.ToolTipText = "プレビュー用のウィンドウを表示します";
            m_別窓.Click += new System.EventHandler(this.別窓がクリックされた);

            m_次へ = new ToolStripButton();
            m_次へ.Text = "次へ";
            m_次へ.Enabled = false;
            m_次へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.MoveNext);
            m_次へ.Click += new System.EventHandler(this.次へがクリックされた);


            m_前へ = new ToolStripButton();
            m_前へ.Text = "前へ";
            m_前へ.Enabled = false;
            m_前へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.MovePrevious);
            m_前へ.Click += new System.EventHandler(this.前へがクリックされた);

            Items.AddRange(
                new ToolStripItem[] {
				m_別窓,
				m_全画面表示,
				new ToolStripSeparator(),
				m_スライドショー,
                m_最初へ,
                m_前へ,
                m_次へ,
                m_最後へ,
				new ToolStripSeparator(),
				m_広化,
				m_狭小
				});
        }

        /// <summary>
        /// スライドショーのタイマーも破棄します
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region イベントハンドラ
        /// <summary>
        /// 別窓がクリックされたとき
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 別窓がクリックされた(object おくりぬし, EventArgs e)
        {
            this.RaiseSettingsChanged(e);
        }

        /// <summary>
        /// ウィンドウを全画面にします
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 全画面がクリックされた(object おくりぬし, EventArgs e)
        {
            Form form = this.TopLevelControl as Form;

            if (form == null)
                return;

            if (this.m_全画面表示.Checked)
            {
                form.FormBorderStyle = FormBorderStyle.None;
                form.WindowState = FormWindowState.Maximized;
            }
            else
            {
                form.WindowState = FormWindowState.Normal;
                form.FormBorderStyle = FormBorderStyle.Sizable;
            }
        }

        /// <summary>
        /// 広化ボタンがクリックされた時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 広化がクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_オプション.AutoSizeChangeBig = this.m_広化.Checked;
        }
        
        /// <summary>
        /// 狭化ボタンがクリックされた時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 狭小がクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_オプション.AutoSizeChangeSmall = this.m_狭小.Checked;
        }

        /// <summary>
        /// 最初へボタンがクリックされた時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 最初へがクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_ナビゲータ.SelectFirstTab();
        }

        /// <summary>
        /// 最後へボタンがクリックされた時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 最後へがクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_ナビゲータ.SelectLastTab();
        }

        /// <summary>
        /// 次へが押された時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 次へがクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_ナビゲータ.SelectNextTab();
        }


        /// <summary>
        /// 前へが押された時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 前へがクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_ナビゲータ.SelectPreviousTab();
        }


        /// <summary>
        /// スライドボタンがクリックされた時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void スライドショーがクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_スライドタイマー.Interval = Core.AppContext.Settings.SlideShowInterval;
            this.m_スライドタイマー.Enabled = this.m_スライドショー.Checked;
        }

        /// <summary>
        /// スライドショー中にタイマーが経過した時に発生します
        /// </summary>
        /// <param name="おくりぬし">タイマー</param>
        /// <param name="e">おまけ情報</param>
        private void スライドタイマーが経過した(object おくりぬし, EventArgs e)
        {
            this.m_スライドタイマー.Enabled = false;
            this.m_ナビゲータ.SelectNextTab();
            this.m_スライドタイマー.Interval = Core.AppContext.Settings.SlideShowInterval;
            this.m_スライドタイマー.Enabled = true;
        }

        #endregion
    } // class PreviewToolStrip

}
// ------------------------------------------------------------------------ //
