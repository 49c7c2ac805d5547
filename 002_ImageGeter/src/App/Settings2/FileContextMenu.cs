using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Downloads;
using Icons2;
using MenuIcons;
using Models;
namespace App.Settings2
{
    /// <summary>
    /// ファイル一覧のコンテキストメニューを表す型です。
    /// </summary>
    partial class FileContextMenu : OpeningMenuItem, IMenuBuilder
    {
        #region フィールド
        private IconMenuItem m_openItem;
        private FileInfoPanel m_copyInfoItem;
        private IconMenuItem m_copyItem;
        private IconMenuItem m_pictCopyItem;
        private IconMenuItem m_lockItem;
        private IconMenuItem m_unlockItem;
        private IconMenuItem m_removeItem;
        private IContextMenuTarget m_selection;
        private SortMenu m_sortMenu;
        #endregion

        #region プロパティ
        /// <summary>
        /// このメニューのトップ階層にある壱のメニューを取得します。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ToolStripItem[] ToolStripItems
        {
            get
            {                
                List<ToolStripItem> list = new List<ToolStripItem>();
                
                list.Add(this.m_openItem.Item);
                list.AddRange(this.m_sortMenu.SelectAllMenuItems);
                list.Add(this.m_lockItem.Item);
                list.Add(this.m_unlockItem.Item);
                list.Add(this.m_removeItem.Item);

                return list.ToArray();
            }
            
        } // ToolStripItems

        /// <summary>
        /// 選択
        /// </summary>
        public IContextMenuTarget Selection
        {
            get
            { 
                return this.m_selection;
            }

            set
            {
                if (this.m_selection == value)
                    return;

                this.m_selection = value;

                if (value == null)
                {
                    return;
                }
                
                this.m_selection.SelectionChanged += new EventHandler(this.選択が変更された);
                this.UpdateItemStates();
            }
        } // Selection

        /// <summary>
        /// このメニューの後ろに載せる並び替えのメニュー
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SortMenu SortMenu
        {
            get { return this.m_sortMenu; }
            set
            {
                this.m_sortMenu = value;
                this.AddItems(value.ToolStripItems);
            }
        }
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
            this.m_openItem = new IconMenuItem("ファイルを表示(&V)", IconCatalog.MenuIcon.Spare);
            this.m_openItem.Click += new EventHandler(this.開くがクリックされた);

            this.m_copyInfoItem = new FileInfoPanel();

            this.m_copyItem = new IconMenuItem("ファイルのコピー(&C)");
            this.m_copyItem.Click += new EventHandler(this.コピーがクリックされた);

            this.m_pictCopyItem = new IconMenuItem("画像のコピー(&I)");
            this.m_pictCopyItem.Click += new EventHandler(this.画像のコピーがクリックされた);

            this.m_lockItem = new IconMenuItem("ファイルロック(&L)", IconCatalog.MenuIcon.Clip);
            this.m_lockItem.Click += new EventHandler(this.ファイルロックがクリックされた);

            this.m_unlockItem = new IconMenuItem("ファイルロックを解除(&U)", IconCatalog.MenuIcon.NoClip);
            this.m_unlockItem.Click += new EventHandler(this.ファイルロックを解除がクリックされた);

            this.m_removeItem = new IconMenuItem("削除(&D)", IconCatalog.MenuIcon.Remove);
            this.m_removeItem.Click += new EventHandler(this.削除がクリックされた);

            this.AddItems(new ToolStripItem[] {
                this.m_openItem,
                this.m_copyInfoItem,
                new ToolStripSeparator(),
                this.m_copyItem,
                this.m_pictCopyItem,
                new ToolStripSeparator(),
                this.m_lockItem,
                this.m_unlockItem,
                new ToolStripSeparator(),
                this.m_removeItem,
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
            ThumbnailPanel[] items = this.m_selection == null  ? new ThumbnailPanel [0]: this.m_selection.GetSelectedItems();

            
            if(items.Length == 0) // 選択数が0
            {
                this.m_openItem.SyncEnabled = false;
                this.m_unlockItem.SyncEnabled = false;
            }
            else
            {
                this.m_openItem.SyncEnabled = true;
                this.m_unlockItem.SyncEnabled = true;
            }

            if (items.Length == 1)
            {
                // 選択数が1
                this.m_pictCopyItem.SyncEnabled = true;
                this.m_copyInfoItem.SyncEnabled = true;
            }
            else
            {
                this.m_pictCopyItem.SyncEnabled = false;
                this.m_copyInfoItem.SyncEnabled = false;
            }

            if (items.Length != 0)
            {
                // 選択数が1以上
                this.m_copyItem.SyncEnabled = true;
                this.m_removeItem.SyncEnabled = true;
                this.m_lockItem.SyncEnabled = true;
            }
            else
            {
                this.m_copyItem.SyncEnabled = false;
                this.m_removeItem.SyncEnabled = false;
                this.m_lockItem.SyncEnabled = false;
            }
            
            if (this.SourceControl != null)
                this.m_copyInfoItem.SetSearchText(((IItemView)this.SourceControl).SearchText);
        } // 操作のための情報をアップデートします。
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// このメニューの「開く」が呼ばれた時に実行されます
        /// </summary>
        private void 開くがクリックされた(object sender, EventArgs e)
        {
            foreach (ThumbnailPanel i in this.m_selection.GetSelectedItems())
                i.OpenItemFile();
        }


        /// <summary>
        /// 「コピー」メニューが叩かれたとき
        /// </summary>
        private void コピーがクリックされた(object sender, EventArgs e)
        {
            this.ファイルをコピーする();
        }

        /// <summary>
        /// 「画像のコピー」メニューが叩かれたとき
        /// </summary>
        private void 画像のコピーがクリックされた(object sender, EventArgs e)
        {
            this.画像をコピーする();
        }


        /// <summary>
        /// このメニューの「削除」メニューが呼ばれた時に実行されます
        /// </summary>
        private void 削除がクリックされた(object sender, EventArgs e)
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

        private void 選択が変更された(object sender, EventArgs e)
        {
            this.UpdateItemStates();
        }

        private void ファイルロックがクリックされた(object sender, EventArgs e)
        {
            this.ロックを設定する(true);
        }

        private void ファイルロックを解除がクリックされた(object sender, EventArgs e)
        {
            this.ロックを設定する(false);
        }
        #endregion

        #region ファイル操作
        /// <summary>
        /// 選択したファイルをクリップボードにコピーします。
        /// </summary>
        private void ファイルをコピーする()
        {
            StringCollection files = new StringCollection();
            foreach (ThumbnailPanel i in this.m_selection.GetSelectedItems())
                if (i.Item.LocalFile != null && File.Exists(i.Item.LocalFile.FullName))
                    files.Add(i.Item.LocalFile.FullName);
            if (files.Count != 0)
                Clipboard.SetFileDropList(files);
        }

        /// <summary>
        /// 選択した画像をクリップボードにコピーします。
        /// </summary>
        private void 画像をコピーする()
        {
            ThumbnailPanel[] items = this.m_selection.GetSelectedItems();
            if (items.Length != 1 || !File.Exists(items[0].Item.LocalFile.FullName))
                return;
            using (Image image = Image.FromFile(items[0].Item.LocalFile.FullName))
                Clipboard.SetImage(new Bitmap(image));
        }

        /// <summary>
        /// 選択したアイテムのロックを設定または解除します。ロックしたアイテムは削除されません。
        /// </summary>
        private void ロックを設定する(bool locked)
        {
            foreach (ThumbnailPanel i in this.m_selection.GetSelectedItems())
            {
                i.Item.Selected = locked;
                i.Invalidate();
            }
        }

        /// <summary>
        /// 選択したアイテムのうちロックしていないもののファイルを削除します。
        /// </summary>
        private void ファイルを削除する()
        {
            foreach (ThumbnailPanel i in this.m_selection.GetSelectedItems())
            {
                if (i.Item.Selected)
                    continue;
                if (i.Item.LocalFile != null && File.Exists(i.Item.LocalFile.FullName))
                {
                    if (Core.AppContext.Settings.DeleteToGarbageBox)
                        ゴミ箱に移す(i.Item.LocalFile.FullName);
                    else
                        File.Delete(i.Item.LocalFile.FullName);
                }
                i.Item.State = UrlEntry2.StateFlags.Deleted;
                i.ReleaseThumbnail();
                i.LoadThumbnail();
            }
            this.UpdateItemStates();
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            public uint wFunc;
            public string pFrom;
            public string pTo;
            public ushort fFlags;
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT op);

        /// <summary>
        /// ファイルをごみ箱に移します。
        /// </summary>
        private static void ゴミ箱に移す(string path)
        {
            SHFILEOPSTRUCT op = new SHFILEOPSTRUCT();
            op.wFunc = 3;          // FO_DELETE
            op.pFrom = path + "\0";
            op.fFlags = 0x40 | 0x10 | 0x04; // FOF_ALLOWUNDO | FOF_NOCONFIRMATION | FOF_SILENT
            if (SHFileOperation(ref op) != 0)
                throw new IOException(path);
        }

        #endregion
    } // class FileContextMenu
} // namespace App.Settings2
