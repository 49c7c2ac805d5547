// -=-=-=-=-=-=-=-=-=-=-=-=-= -=-=-=-=-=-=-=-=-=-=-=-=- -=-=-=-=-=-=-=-=-=-=-=-=-=
/*
 *  ＴＡＢ１２
 *  
 *  このファイルの文字コードは、ＵＴＦ－８です。
 *  
 *  更新日：２０１２年３月３日
 */
// -=-=-=-=-=-=-=-=-=-=-=-=-= -=-=-=-=-=-=-=-=-=-=-=-=- -=-=-=-=-=-=-=-=-=-=-=-=-=

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Downloads;
using App.Settings2;
using App.Sorting;
using Binding;
using BrowserProfiles;
using Extraction;
using Icons;
using Icons2;
using MenuIcons;
using Model;
using Models;
using Preview;
using Serialization;
using Tabs2;
using Urls;
// ------------------------------------------------------------------------ //
namespace App.Settings2
{
    /// <summary>
    /// ファイル一覧のコンテキストメニューを表す型です。
    /// </summary>
    partial class FileContextMenu : OpeningMenuItem, IMenuBuilder
    {
        #region フィールド
        private IconMenuItem m_openItem;
        private FileInfoPanel m_copyItemsMeny;
        private IconMenuItem m_copyItem;
        private IconMenuItem m_pictCopyItem;
        private IconMenuItem m_lockMeny;
        private IconMenuItem m_lockRemoveMeny;
        private IconMenuItem m_removeMeny;
        private IContextMenuTarget m_imges;
        private SortMenu m_mainWinMeny;
        #endregion

        #region プロパティ
        /// <summary>
        /// このメニューのトップ階層にある壱のメニューを取得します。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ToolStripItem[] ContextItems
        {
            get
            {                
                List<ToolStripItem> list = new List<ToolStripItem>();
                
                list.Add(((ButtonMenuItem)this.m_openItem).Item);
                list.AddRange(this.m_mainWinMeny.SelectAllMenuItems);
                list.Add(((ButtonMenuItem)this.m_lockMeny).Item);
                list.Add(((ButtonMenuItem)this.m_lockRemoveMeny).Item);
                list.Add(((ButtonMenuItem)this.m_removeMeny).Item);

                return list.ToArray();
            }
            
        } // ContextItems

        /// <summary>
        /// 選択
        /// </summary>
        public IContextMenuTarget Selection
        {
            get
            { 
                return this.m_imges;
            }

            set
            {
                if (this.m_imges == value)
                    return;

                this.m_imges = value;

                if (value == null)
                {
                    return;
                }
                
                this.m_imges.SelectionChanged += new EventHandler(this.選択が変更された);
                this.UpdateItemStates();
            }
        } // Selection
        #endregion

        #region 初期化
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public FileContextMenu()
        {
            this.BuildMenu();
            this.UpdateItemStates();
        }

        /// <summary>
        /// メニューを初期化します。
        /// </summary>
        public void BuildMenu()
        {
            this.m_openItem = new IconMenuItem("ファイルを表示(&V)", IconCatalog.MenuIcon.ファイルを表示);
            this.m_openItem.Click += new EventHandler(this.開くがクリックされた);

            this.m_copyItemsMeny = new FileInfoPanel();

            this.m_copyItem = new IconMenuItem("ファイルのコピー(&C)");
            this.m_copyItem.Click += new EventHandler(this.コピーがクリックされた);

            this.m_pictCopyItem = new IconMenuItem("画像のコピー(&I)");
            this.m_pictCopyItem.Click += new EventHandler(this.画像のコピーがクリックされた);

            this.m_lockMeny = new IconMenuItem("ファイルロック(&L)", IconCatalog.MenuIcon.ファイルロック);
            this.m_lockMeny.Click += new EventHandler(this.ファイルロックがクリックされた);

            this.m_lockRemoveMeny = new IconMenuItem("ファイルロックを解除(&U)", IconCatalog.MenuIcon.ファイルロック解除);
            this.m_lockRemoveMeny.Click += new EventHandler(this.ファイルロックを解除がクリックされた);

            this.m_removeMeny = new IconMenuItem("削除(&D)", IconCatalog.MenuIcon.削除);
            this.m_removeMeny.Click += new EventHandler(this.削除がクリックされた);

            this.AddItems(new ToolStripItem[] {
                this.m_openItem,
                this.m_copyItemsMeny,
                new ToolStripSeparator(),
                this.m_copyItem,
                this.m_pictCopyItem,
                new ToolStripSeparator(),
                this.m_lockMeny,
                this.m_lockRemoveMeny,
                new ToolStripSeparator(),
                this.m_removeMeny,
            });
        } // メニューを初期化します。

        /// <summary>
        /// メニューの表示を更新するときに呼ばれます。
        /// </summary>
        /// <param name="e">おまけの情報</param>
        protected override void OnRefresh(EventArgs e)
        {
            this.UpdateItemStates();
            base.OnOpening(e);
        }

        /// <summary>
        /// 操作のための情報をアップデートします。
        /// </summary>
        private void UpdateItemStates()
        {
            ThumbnailPanel[] 読書人 = this.m_imges == null  ? new ThumbnailPanel [0]: this.m_imges.GetSelectedItems();

            
            if(読書人.Length == 0) // 選択数が0
            {
                this.m_openItem.SyncEnabled = false;
                this.m_lockRemoveMeny.SyncEnabled = false;
            }
            else
            {
                this.m_openItem.SyncEnabled = true;
                this.m_lockRemoveMeny.SyncEnabled = true;
            }

            if (読書人.Length == 1)
            {
                // 選択数が1
                this.m_pictCopyItem.SyncEnabled = true;
                this.m_copyItemsMeny.SyncEnabled = true;
            }
            else
            {
                this.m_pictCopyItem.SyncEnabled = false;
                this.m_copyItemsMeny.SyncEnabled = false;
            }

            if (読書人.Length != 0)
            {
                // 選択数が1以上
                this.m_copyItem.SyncEnabled = true;
                this.m_removeMeny.SyncEnabled = true;
                this.m_lockMeny.SyncEnabled = true;
            }
            else
            {
                this.m_copyItem.SyncEnabled = false;
                this.m_removeMeny.SyncEnabled = false;
                this.m_lockMeny.SyncEnabled = false;
            }
            
            if (this.SourceControl != null)
                this.m_copyItemsMeny.SetSearchText(((IItemView)this.SourceControl).SearchText);
        } // 操作のための情報をアップデートします。
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// このメニューの「開く」が呼ばれた時に実行されます
        /// </summary>
        private void 開くがクリックされた(object e, EventArgs x)
        {
            ((IItemView)this.SourceControl).OpenSelected();            
        }


        /// <summary>
        /// 「コピー」メニューが叩かれたとき
        /// </summary>
        private void コピーがクリックされた(object e, EventArgs x)
        {
            this.ファイルをコピーする();
        }

        /// <summary>
        /// 「画像のコピー」メニューが叩かれたとき
        /// </summary>
        private void 画像のコピーがクリックされた(object e, EventArgs x)
        {
            this.画像をコピーする();
        }


        /// <summary>
        /// このメニューの「削除」メニューが呼ばれた時に実行されます
        /// </summary>
        private void 削除がクリックされた(object e, EventArgs x)
        {
            this.ファイルを削除する();
        }

        /// <summary>
        /// キーが押された時に呼ばれます。
        /// 押されたキーに応じて動作を決めます。
        /// </summary>
        /// <param name="e">キー状態</param>
        public void HandleKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                this.ファイルを削除する();

            if (e.Control && e.KeyCode == Keys.C)
                this.ファイルをコピーする();

            if (e.Control && e.KeyCode == Keys.D)
                this.ファイルを削除する();
        }

        private void 選択が変更された(object A_1, EventArgs A_2)
        {
            this.UpdateItemStates();
        }

        #endregion
    } // class FileContextMenu
} // namespace App.Settings2
// ------------------------------------------------------------------------ //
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
// ------------------------------------------------------------------------ //
namespace Models
{
    /// <summary>
    /// ホストごとにURL情報をまとめて保持します。
    /// </summary>
    partial class UrlIndex
    {
        private sealed partial class PendingEntry
        {
            public readonly UrlEntry Target;
            private char[] _文字;
            
            public PendingEntry(
                UrlEntry 対象
                )
            {
                this.Target = 対象;
            }
        }

        private Dictionary<string, List<PendingEntry>> _裏地;

        public UrlIndex()
        {
            this._裏地 = new Dictionary<string, List<PendingEntry>>();
        }

        public void Register(UrlEntry E)
        {
            PendingEntry 新しい項目 = new PendingEntry(E);
            List<PendingEntry> 一覧;

            if (_裏地.TryGetValue(E.Host, out 一覧))
            {
                foreach (PendingEntry 既存 in 一覧)
                {
                    PendingEntry.Link(既存, 新しい項目);
                }
                一覧.Add(新しい項目);
            }
            else
            {
                一覧 = new List<PendingEntry>();
                一覧.Add(新しい項目);
                _裏地.Add(E.Host, 一覧);
            }

        }
    }

}
// ------------------------------------------------------------------------ //
namespace BrowserProfiles
{
    /// <summary>
    /// 先頭の文字列で判定するフィルタです。
    /// </summary>
    public class PrefixFilter : IFilterSource
    {
        private string m_機能;
        private string m_先頭の何か;
        private int m_後端の枠数;
        private string m_ファイル名;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="e">名称</param>
        /// <param name="x">先頭の文字列</param>
        /// <param name="y">末尾から取り除く文字数</param>
        /// <param name="nosaveSelected">比較する名前</param>
        public PrefixFilter(string e, string x, int y, string nosaveSelected)
        {
            this.m_機能 = e;
            this.m_先頭の何か = x;
            this.m_後端の枠数 = y;
            this.m_ファイル名 = nosaveSelected;
        }


        #region IFilterSource メンバ

        string IFilterSource.Text
        {
            get { return this.m_機能; }
        }

        bool IFilterSource.Matches(string e)
        {
            return e.StartsWith(this.m_先頭の何か);
        }


        string IFilterSource.ExtractKey(string e)
        {
            string x = e.Substring(this.m_先頭の何か.Length);
            x = x.Substring(0, x.Length - this.m_後端の枠数);
            return x;
        }

        bool IFilterSource.IsFileName(string e)
        {
            return e == this.m_ファイル名;
        }

        #endregion
    }

    /// <summary>
    /// 末尾の文字列で判定するフィルタです。
    /// </summary>
    public class SuffixFilter : IFilterSource
    {
        private string m_機能;
        private string m_命令;
        private int m_開始時点のちいき;
        private string m_都;

        public SuffixFilter(string e, string x, int y, string @as)
        {
            this.m_機能 = e;
            this.m_命令 = x;
            this.m_開始時点のちいき = y;
            this.m_都 = @as;
        }

        #region IFilterSource メンバ

        string IFilterSource.Text
        {
            get { return this.m_機能; }
        }

        bool IFilterSource.Matches(string e)
        {
            return e.EndsWith(this.m_命令);
        }


        string IFilterSource.ExtractKey(string e)
        {
            string x = e.Substring(0, e.Length - this.m_命令.Length);
            x = x.Substring(this.m_開始時点のちいき);
            return x;
        }

        bool IFilterSource.IsFileName(string e)
        {
            return e == this.m_都;
        }

        #endregion
    }

}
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
        private PreviewOptions m_冗具;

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
                return this.m_冗具;
            }
            set
            {
                this.m_冗具 = value;
                this.m_広化.Checked = this.m_冗具.AutoSizeChangeBig;
                this.m_狭小.Checked = this.m_冗具.AutoSizeChangeSmall;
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
        }

        public PreviewToolStrip()
        {
            components = new System.ComponentModel.Container();
            this.Size = new System.Drawing.Size(100, 28);
            this.m_スライドタイマー = new Timer(components);
            this.m_スライドタイマー.Tick += new EventHandler(this.スライドタイマーが経過した);


            m_全画面表示 = new ToolStripButton();
            m_全画面表示.Text = "全画面";
            m_全画面表示.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.全画面);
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
            m_広化.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.広化);
            m_広化.ToolTipText = "画像をウィンドウサイズへ自動的に拡大します";
            m_広化.Click += new System.EventHandler(this.広化がクリックされた);
            m_広化.CheckOnClick = true;
            
            m_狭小 = new ToolStripButton();
            m_狭小.Text = "縮小表示";
            m_狭小.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.狭小);
            m_狭小.ToolTipText = "画像をウィンドウサイズへ自動的に縮小します";
            m_狭小.Click += new System.EventHandler(this.狭小がクリックされた);
            m_狭小.CheckOnClick = true;

            m_最初へ = new ToolStripButton();
            m_最初へ.Text = "最初へ";
            m_最初へ.Enabled = false;
            m_最初へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.最初へ);
            m_最初へ.ToolTipText = "先頭の収集データを表示します";
            m_最初へ.Click += new System.EventHandler(this.最初へがクリックされた);

            m_最後へ = new ToolStripButton();
            m_最後へ.Text = "最後へ";
            m_最後へ.Enabled = false;
            m_最後へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.最後へ);
            m_最後へ.ToolTipText = "最後の収集データを表示します";
            m_最後へ.Click += new System.EventHandler(this.最後へがクリックされた);

            m_別窓 = new ToolStripButton();
            m_別窓.Text = "別窓";
            m_別窓.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.別窓);
            m_別窓.ToolTipText = "プレビュー用のウィンドウを表示します";
            m_別窓.Click += new System.EventHandler(this.別窓がクリックされた);

            m_次へ = new ToolStripButton();
            m_次へ.Text = "次へ";
            m_次へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.次へ);
            m_次へ.Click += new System.EventHandler(this.次へがクリックされた);


            m_前へ = new ToolStripButton();
            m_前へ.Text = "前へ";
            m_前へ.Image = IconCatalog.GetImage(IconCatalog.PreviewIcon.前へ);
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
            Form i = this.TopLevelControl as Form;

            if (i == null)
                return;

            if (this.m_全画面表示.Checked)
            {
                i.FormBorderStyle = FormBorderStyle.None;
                i.WindowState = FormWindowState.Maximized;
            }
            else
            {
                i.WindowState = FormWindowState.Normal;
                i.FormBorderStyle = FormBorderStyle.Sizable;
            }
        }

        /// <summary>
        /// 広化ボタンがクリックされた時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 広化がクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_冗具.AutoSizeChangeBig = this.m_広化.Checked;
        }
        
        /// <summary>
        /// 狭化ボタンがクリックされた時に発生します
        /// </summary>
        /// <param name="おくりぬし">押されたボタン</param>
        /// <param name="e">おまけ情報</param>
        private void 狭小がクリックされた(object おくりぬし, EventArgs e)
        {
            this.m_冗具.AutoSizeChangeSmall = this.m_狭小.Checked;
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
        /// <param name="e">タイマー</param>
        /// <param name="x">おまけ情報</param>
        private void スライドタイマーが経過した(object e, EventArgs x)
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
