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
        public ToolStripItem[] ToolStripItems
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
            
        } // ToolStripItems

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

        /// <summary>
        /// このメニューの後ろに載せる並び替えのメニュー
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public SortMenu SortMenu
        {
            get { return this.m_mainWinMeny; }
            set
            {
                this.m_mainWinMeny = value;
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

            this.m_copyItemsMeny = new FileInfoPanel();

            this.m_copyItem = new IconMenuItem("ファイルのコピー(&C)");
            this.m_copyItem.Click += new EventHandler(this.コピーがクリックされた);

            this.m_pictCopyItem = new IconMenuItem("画像のコピー(&I)");
            this.m_pictCopyItem.Click += new EventHandler(this.画像のコピーがクリックされた);

            this.m_lockMeny = new IconMenuItem("ファイルロック(&L)", IconCatalog.MenuIcon.Clip);
            this.m_lockMeny.Click += new EventHandler(this.ファイルロックがクリックされた);

            this.m_lockRemoveMeny = new IconMenuItem("ファイルロックを解除(&U)", IconCatalog.MenuIcon.NoClip);
            this.m_lockRemoveMeny.Click += new EventHandler(this.ファイルロックを解除がクリックされた);

            this.m_removeMeny = new IconMenuItem("削除(&D)", IconCatalog.MenuIcon.Remove);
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
            foreach (ThumbnailPanel i in this.m_imges.GetSelectedItems())
                i.OpenItemFile();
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

        private void ファイルロックがクリックされた(object e, EventArgs x)
        {
            this.ロックを設定する(true);
        }

        private void ファイルロックを解除がクリックされた(object e, EventArgs x)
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
            foreach (ThumbnailPanel i in this.m_imges.GetSelectedItems())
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
            ThumbnailPanel[] items = this.m_imges.GetSelectedItems();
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
            foreach (ThumbnailPanel i in this.m_imges.GetSelectedItems())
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
            foreach (ThumbnailPanel i in this.m_imges.GetSelectedItems())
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
