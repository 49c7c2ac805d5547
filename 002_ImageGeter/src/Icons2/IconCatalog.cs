/*
 * Holds one shared set of WinForms ImageLists for the application's tree views, menus, preview
 * window, status window and URL list, all loaded from this type's embedded resources. Callers
 * reach it through Instance, which a nested holder class creates on first use. The private
 * constructor fills the lists in InitializeComponent and then appends folder icons in
 * PreloadImages. Menu, preview and status images are fetched by casting an enum value to a list
 * index, so each enum's order must match its list's stored order. The tree and URL lists are
 * handed out whole as ImageList objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Icons2
{
    /// <summary>
    /// 設定画面 Windows TreeViewコントロール 画像コンポーネント
    /// </summary>
    class IconCatalog : System.ComponentModel.Component
    {
        #region シングルトン

        /// <summary>
        /// Every caller gets the same instance; the first read triggers the holder's type
        /// initialization, which builds the catalog.
        /// </summary>
        public static IconCatalog Instance
        {
            get { return SingletonHolder.Instance; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private IconCatalog()
        {
            // InitializeComponent must run first: it creates the ImageList fields and assigns
            // their ImageStreams. PreloadImages before it would hit null fields, and assigning an
            // ImageStream replaces a list's images.
            InitializeComponent();
            PreloadImages();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="container">コンポーネントのコレクションを格納するContainerオブジェクトを指定します。</param>
        private IconCatalog(IContainer container)
        {
            // Registering with the container lets the container dispose this component. Unlike the
            // parameterless constructor, this one does not call PreloadImages, so the folder icons
            // are not appended.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// シングルトンインスタンス保持クラス
        /// </summary>
        private class SingletonHolder
        {
            /// <summary>
            /// The CLR runs this static initializer once for the holder type, so the catalog is
            /// built a single time however many callers read Instance.
            /// </summary>
            public static readonly IconCatalog Instance = new IconCatalog();
        }

        #endregion


        #region Accessor
        /// <summary>
        /// Windows TreeViewコントロール用画像
        /// </summary>
        public ImageList SettingTreeImages
        {
            get { return settingTreeImageList; }
        }

        /// <summary>
        /// ツリービューノード用画像
        /// </summary>
        public ImageList SiteTreeImages
        {
            // Positions 0–5 hold the keyed stream icons, and PreloadImages appends a folder and an
            // open-folder icon after them (positions 6 and 7 if the stream holds only those six).
            get { return siteTreeImageList; }
        }

        /// <summary>
        /// メニュー用画像
        /// </summary>
        public ImageList MenuImages
        {
            get { return menuImageList; }
        }

        /// <summary>
        /// 遅延解消のために最初にロードしておく画像リスト
        /// </summary>
        private void PreloadImages()
        {
            // Images.Add appends after the images from the resource stream, so each icon added
            // here takes the next free index in its list.
            siteTreeImageList.Images.Add(Icons.IconLoader.GetSmallIconAt(Icons.IconLoader.IconKind.Folder));
            siteTreeImageList.Images.Add(Icons.IconLoader.GetSmallIconAt(Icons.IconLoader.IconKind.FolderOpen));
            // The menu list gets the open-folder icon at the position after its 25 keyed entries,
            // which is where MenuIcon.Spare (value 25) points if the stream holds exactly those
            // 25.
            menuImageList.Images.Add(Icons.IconLoader.GetSmallIconAt(Icons.IconLoader.IconKind.FolderOpen));
        }

        /// <summary>
        /// メニュー用画像取得
        /// </summary>
        public static Image GetImage(MenuIcon icon)
        {
            // The enum value is the list index: MenuIcon.Config is 18, which reads the image keyed
            // Config.ico. An enum value past the list's count makes the ImageCollection indexer
            // throw ArgumentOutOfRangeException.
            return Instance.menuImageList.Images[(int)icon];
        }

        /// <summary>
        /// プレビューウィンドウメニュー用画像
        /// </summary>
        public static Image GetImage(PreviewIcon icon)
        {
            // PreviewIcon values 0–8 line up with the nine keyed preview images; for example,
            // MoveNext is 6 and reads MoveNext2.ico.
            return Instance.previewImageList.Images[(int)icon];
        }

        /// <summary>
        /// ステータスウィンドウメニュー用画像
        /// </summary>
        public static Image GetImage(StatusIcon icon)
        {
            // StatusIcon values 0–7 line up with the eight keyed status images; for example,
            // Memory is 7 and reads Memory.ico.
            return Instance.statusImageList.Images[(int)icon];
        }

        /// <summary>
        /// URLリストノード用画像リスト
        /// </summary>
        public System.Windows.Forms.ImageList UrlListImages
        {
            // Positions 0–6 of this list are what the ItemImage values set by
            // UrlListItem.UpdateImage index; for example, ItemImage.Connecting is 1, keyed
            // connecting.ico.
            get { return urlListImageList; }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // All six ImageLists were created with components as their container, so disposing it
            // releases them together. When disposing is false, only the base cleanup runs.
            if (disposing == true && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region VS 2005 Designerコード

        /// <summary>
        /// デザイナ用コンポーネントコレクション
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Windows TreeViewコントロール用画像
        /// </summary>
        private System.Windows.Forms.ImageList settingTreeImageList;
        /// <summary>
        /// ツリービューノード用画像
        /// </summary>
        private System.Windows.Forms.ImageList siteTreeImageList;
        /// <summary>
        /// メニュー用画像
        /// </summary>
        private System.Windows.Forms.ImageList menuImageList;
        /// <summary>
        /// プレビューウィンドウメニュー用画像
        /// </summary>
        private System.Windows.Forms.ImageList previewImageList;
        /// <summary>
        /// ステータスウィンドウメニュー用画像
        /// </summary>
        private System.Windows.Forms.ImageList statusImageList;
        /// <summary>
        /// URLリストノード用画像リスト
        /// </summary>
        private System.Windows.Forms.ImageList urlListImageList;

        /// <summary>
        /// Creates each ImageList inside components, loads its images from this type's resource
        /// stream and gives each position a key name. Those positions are what the enum values and
        /// GetImage calls rely on, so reordering keys or resources shifts every lookup.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IconCatalog));
            this.settingTreeImageList = new System.Windows.Forms.ImageList(this.components);
            this.siteTreeImageList = new System.Windows.Forms.ImageList(this.components);
            this.menuImageList = new System.Windows.Forms.ImageList(this.components);
            this.previewImageList = new System.Windows.Forms.ImageList(this.components);
            this.statusImageList = new System.Windows.Forms.ImageList(this.components);
            this.urlListImageList = new System.Windows.Forms.ImageList(this.components);
            // 
            // settingTreeImageList
            // 
            this.settingTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_SettingTreeIcon.ImageStream")));
            this.settingTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.settingTreeImageList.Images.SetKeyName(0, "");
            this.settingTreeImageList.Images.SetKeyName(1, "");
            this.settingTreeImageList.Images.SetKeyName(2, "");
            this.settingTreeImageList.Images.SetKeyName(3, "filebase.ico");
            // 
            // siteTreeImageList
            // 
            this.siteTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_SiteTreeIconResource.ImageStream")));
            this.siteTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.siteTreeImageList.Images.SetKeyName(0, "help.ico");
            this.siteTreeImageList.Images.SetKeyName(1, "url.ico");
            this.siteTreeImageList.Images.SetKeyName(2, "SiteConnect2.ico");
            this.siteTreeImageList.Images.SetKeyName(3, "data.ico");
            this.siteTreeImageList.Images.SetKeyName(4, "target.ico");
            this.siteTreeImageList.Images.SetKeyName(5, "SiteStop2.ico");
            // 
            // menuImageList
            // 
            this.menuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_MenuIconResouce.ImageStream")));
            this.menuImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.menuImageList.Images.SetKeyName(0, "AllConnect2.ico");
            this.menuImageList.Images.SetKeyName(1, "Allstop2.ico");
            this.menuImageList.Images.SetKeyName(2, "SiteConnect2.ico");
            this.menuImageList.Images.SetKeyName(3, "SiteStop2.ico");
            this.menuImageList.Images.SetKeyName(4, "Add2.ico");
            this.menuImageList.Images.SetKeyName(5, "Remove2.ico");
            this.menuImageList.Images.SetKeyName(6, "UrlConnect2.ico");
            this.menuImageList.Images.SetKeyName(7, "LoadSaveData2.ico");
            this.menuImageList.Images.SetKeyName(8, "url.ico");
            this.menuImageList.Images.SetKeyName(9, "target.ico");
            this.menuImageList.Images.SetKeyName(10, "clip.ico");
            this.menuImageList.Images.SetKeyName(11, "Noclip.ico");
            this.menuImageList.Images.SetKeyName(12, "error.ico");
            this.menuImageList.Images.SetKeyName(13, "SiteWindow.ico");
            this.menuImageList.Images.SetKeyName(14, "UrlWindow.ico");
            this.menuImageList.Images.SetKeyName(15, "ThumbnailWindow.ico");
            this.menuImageList.Images.SetKeyName(16, "PreviewWindow.ico");
            this.menuImageList.Images.SetKeyName(17, "NewWindow.ico");
            this.menuImageList.Images.SetKeyName(18, "Config.ico");
            this.menuImageList.Images.SetKeyName(19, "help.ico");
            this.menuImageList.Images.SetKeyName(20, "App16-8.ico");
            this.menuImageList.Images.SetKeyName(21, "AddConnection.ico");
            this.menuImageList.Images.SetKeyName(22, "RemoveConnection.ico");
            this.menuImageList.Images.SetKeyName(23, "AllSelect.ico");
            this.menuImageList.Images.SetKeyName(24, "filter.ico");
            // 
            // previewImageList
            // 
            this.previewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_PreviewMenuIconRecource.ImageStream")));
            this.previewImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.previewImageList.Images.SetKeyName(0, "FullScreen.ico");
            this.previewImageList.Images.SetKeyName(1, "NewWindow.ico");
            this.previewImageList.Images.SetKeyName(2, "SlideShow2.ico");
            this.previewImageList.Images.SetKeyName(3, "MoveFirst2.ico");
            this.previewImageList.Images.SetKeyName(4, "MoveLast2.ico");
            this.previewImageList.Images.SetKeyName(5, "MovePrevious2.ico");
            this.previewImageList.Images.SetKeyName(6, "MoveNext2.ico");
            this.previewImageList.Images.SetKeyName(7, "BigSize.ico");
            this.previewImageList.Images.SetKeyName(8, "SmallSize.ico");
            // 
            // statusImageList
            // 
            this.statusImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_StatusIconResource.ImageStream")));
            this.statusImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.statusImageList.Images.SetKeyName(0, "queue.ico");
            this.statusImageList.Images.SetKeyName(1, "SiteConnect2.ico");
            this.statusImageList.Images.SetKeyName(2, "check.ico");
            this.statusImageList.Images.SetKeyName(3, "data.ico");
            this.statusImageList.Images.SetKeyName(4, "target.ico");
            this.statusImageList.Images.SetKeyName(5, "error2.ico");
            this.statusImageList.Images.SetKeyName(6, "connecting.ico");
            this.statusImageList.Images.SetKeyName(7, "Memory.ico");
            // 
            // urlListImageList
            // 
            this.urlListImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_UrlListIconResource.ImageStream")));
            this.urlListImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.urlListImageList.Images.SetKeyName(0, "queue.ico");
            this.urlListImageList.Images.SetKeyName(1, "connecting.ico");
            this.urlListImageList.Images.SetKeyName(2, "SiteConnect2.ico");
            this.urlListImageList.Images.SetKeyName(3, "html.ico");
            this.urlListImageList.Images.SetKeyName(4, "data.ico");
            this.urlListImageList.Images.SetKeyName(5, "target.ico");
            this.urlListImageList.Images.SetKeyName(6, "error2.ico");
        }

        #endregion VS 2005 Designerコード


        #region Nested Type

        /// <summary>
        /// 設定画面の　メニュー用画像キー
        /// </summary>
        public enum MenuIcon
        {
            /// <summary>
            /// 一括接続の一覧メニュー画像
            /// </summary>
            AllConnect,
            /// <summary>
            /// 一括停止
            /// </summary>
            AllStop,
            /// <summary>
            /// サイト接続
            /// </summary>
            SiteConnect,
            /// <summary>
            /// サイト停止
            /// </summary>
            SiteStop,
            /// <summary>
            /// サイト追加
            /// </summary>
            Add,
            /// <summary>
            /// サイト削除
            /// </summary>
            Remove,
            /// <summary>
            /// URL追加
            /// </summary>
            UrlConnect,
            /// <summary>
            /// サイト保存
            /// </summary>
            LoadSaveData,
            /// <summary>
            /// URL一覧
            /// </summary>
            UrlList,
            /// <summary>
            /// ターゲット一覧
            /// </summary>
            Target,
            /// <summary>
            /// クリップする
            /// </summary>
            Clip,
            /// <summary>
            /// クリップしない
            /// </summary>
            NoClip,
            /// <summary>
            /// エラーURL一覧
            /// </summary>
            Error,
            /// <summary>
            /// サイトウィンドウ
            /// </summary>
            SiteWindow,
            /// <summary>
            /// URLリストウィンドウ
            /// </summary>
            UrlWindow,
            /// <summary>
            /// サムネイル表示ウィンドウ
            /// </summary>
            ThumbnailWindow,
            /// <summary>
            /// プレビューウィンドウ
            /// </summary>
            PreviewWindow,
            /// <summary>
            /// 新規ウィンドウ
            /// </summary>
            NewWindow,
            /// <summary>
            /// 環境設定
            /// </summary>
            Config,
            /// <summary>
            /// ヘルプ
            /// </summary>
            Help,
            /// <summary>
            /// このアプリケーションについて
            /// </summary>
            App,
            /// <summary>
            /// 新規サイト作成
            /// </summary>
            AddConnection,
            /// <summary>
            /// サイトを削除
            /// </summary>
            RemoveConnection,
            /// <summary>
            /// 一括選択
            /// </summary>
            AllSelect,
            /// <summary>
            /// URLフィルター
            /// </summary>
            Filter,
            /// <summary>
            /// Spare is 25, one past Filter (24), which is the last keyed menu image.
            /// </summary>
            Spare,
        }

        /// <summary>
        /// プレビューウィンドウ用メニュー画像キー
        /// </summary>
        public enum PreviewIcon
        {
            /// <summary>
            /// フルスクリーン
            /// </summary>
            FullScreen, 
            /// <summary>
            /// 新規ウィンドウで開く
            /// </summary>
            NewWindow,
            /// <summary>
            /// スライドショー画像キー
            /// </summary>
            SlideShow,
            /// <summary>
            /// 先頭ページへ移動
            /// </summary>
            MoveFirst,
            /// <summary>
            /// 最終ページへ移動
            /// </summary>
            MoveLast,
            /// <summary>
            /// 前のページへ移動
            /// </summary>
            MovePrevious,
            /// <summary>
            /// 次のページへ移動
            /// </summary>
            MoveNext,
            /// <summary>
            /// 大きい表示
            /// </summary>
            BigSize,
            /// <summary>
            /// 小さい表示
            /// </summary>
            SmallSize,
        }

        /// <summary>
        /// ステータスウィンドウ用メニュー画像キー
        /// </summary>
        public enum StatusIcon
        {
            /// <summary>
            /// 未接続
            /// </summary>
            Queue, 
            /// <summary>
            /// 接続待機中
            /// </summary>
            SiteConnect,
            /// <summary>
            /// 成功
            /// </summary>
            Check,
            /// <summary>
            /// データ受信中
            /// </summary>
            Data,
            /// <summary>
            /// ターゲット
            /// </summary>
            Target,
            /// <summary>
            /// エラー
            /// </summary>
            Error,
            /// <summary>
            /// 接続中
            /// </summary>
            Connecting,
            /// <summary>
            /// 省メモリーモード
            /// </summary>
            Memory,
        }

        /// <summary>
        /// URLリスト用ノード画像キー
        /// </summary>
        public enum ItemImage
        {
            /// <summary>
            /// 取得待機中
            /// </summary>
            Idle, 
            /// <summary>
            /// 取得中
            /// </summary>
            Connecting,
            /// <summary>
            /// 取得完了
            /// </summary>
            Failed,
            /// <summary>
            /// HTML
            /// </summary>
            Queued,
            /// <summary>
            /// データ取得中
            /// </summary>
            Running,
            /// <summary>
            /// ターゲット取得済み
            /// </summary>
            Limited,
            /// <summary>
            /// エラー
            /// </summary>
            Paused,
        }

        #endregion Nested Type

    }
}
