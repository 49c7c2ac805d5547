using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Sorting;
using Icons2;
using MenuIcons;
using Models;
using Preview;
using Tabs2;

namespace App.Settings2
{
    /// <summary>
    /// プログラム本体の垂直メニューを表す型です。
    /// </summary>
    class SortMenu : IMenuBuilder
    {
        /// <summary>
        /// 「全て選択」が指示されたときに発生します。
        /// </summary>
        public event EventHandler SelectAllRequested;
        private void 全て選択を指示す(EventArgs e)
        {
            if (SelectAllRequested != null)
                SelectAllRequested(this, e);
        }

        /// <summary>
        /// 一覧の並び替えの仕方が変更されたときに発生します。
        /// </summary>
        public event EventHandler SortChanged;
        private void 並び替えの変更を知らせる(EventArgs e)
        {
            if (SortChanged != null)
                SortChanged(this, e);
        }

        #region フィールド
        private IconMenuItem _並び替え;
        private IconMenuItem _プレビュー;
        private IconMenuItem _全て選択;
        private ToolStripMenuItem[] _並び替え順;
        private IconMenuItem _降順の標識;
        private TabPanel _タブパネル;
        private List<ToolStripItem> _list;
        #endregion

        /// <summary>
        /// このメニューのトップ階層にある壱メニューを取得します。
        /// </summary>
        public ToolStripItem[] ToolStripItems
        {
            get 
            {
                return this._list.ToArray();
            }
        }

        /// <summary>
        /// 他のメニューに載せる「全て選択」のメニューを取得します。
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ToolStripItem[] SelectAllMenuItems
        {
            get
            {
                return new ToolStripItem[] {
                    this._全て選択.Item,
                };
            }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="タブパネル">タブパネル</param>
        public SortMenu(TabPanel タブパネル)
        {
            this._list = new List<ToolStripItem>();
            this._タブパネル = タブパネル;

            // 全て選択
            this._全て選択 = new IconMenuItem("全て選択(&A)", IconCatalog.MenuIcon.AllSelect);
            this._全て選択.Click += new EventHandler(全て選択がクリックされた);

            this._並び替え = new IconMenuItem("並び替え(&S)");
            this._並び替え順 = new ToolStripMenuItem[] {
                new SizeComparer() { Text = "画像サイズ順(&I)", },
                new ItemComparer() { Text = "ファイルサイズ順(&S)", },
                new SortMenuItem() { Text = "ファイル名順(&N)", },
                new NameComparer() { Text = "ＵＲＬ順(&U)", },
                new SubItemNameComparer() { Text = "リンク元ＵＲＬ順(&R)" },
                new DateComparer() { Text = "取得時間順(&T)" },
            };
            foreach (ToolStripMenuItem i in this._並び替え順)
                i.Click += 一覧の並び替えの仕方を変更す;

            this._降順の標識 = new IconMenuItem("降順(&O)");
            this._降順の標識.Click += new EventHandler(降順の標識がクリックされた);

            this._並び替え.DropDownItems.AddRange(this._並び替え順);
            this._並び替え.DropDownItems.AddRange(new ToolStripItem[] {
                new ToolStripSeparator(),
                this._降順の標識,
            });
            
            // プレビューウィンドウ
            this._プレビュー = new IconMenuItem("プレビューウィンドウ(&W)", IconCatalog.MenuIcon.PreviewWindow);
            this._プレビュー.Click += new EventHandler(プレビューがクリックされた);

            this._list.AddRange(new ToolStripItem[] {
                new ToolStripSeparator(),
                this._全て選択,

                this._並び替え,

                new ToolStripSeparator(),
                this._プレビュー,
            });
        } // コンストラクタ

        /// <summary>
        /// 選択されている並び替えのコンパレータを取得します。
        /// </summary>
        public IComparer<UrlEntry2> SelectedComparer
        {
            get 
            {
                foreach(ToolStripMenuItem i in this._並び替え順)
                    if (i is SortableMenuItem)
                    {
                        SortableMenuItem sortItem = (SortableMenuItem)i;
                        if (sortItem.Checked == true)
                            return sortItem;
                    } // foreach

                return null;
            } // データコンパレータ-get
        } // データコンパレータ

        #region ハンドラ
        /// <summary>
        /// 一覧の並び替える仕方を変更した時に発生します。
        /// </summary>
        /// <param name="おくりぬし">一覧並び替えのメニューです</param>
        /// <param name="e">おまけの情報</param>
        private void 一覧の並び替えの仕方を変更す(object おくりぬし, EventArgs e)
        {
            SortableMenuItem そのメニュー = (SortableMenuItem)おくりぬし;

            foreach (ToolStripMenuItem i in this._並び替え順)
                i.Checked = false;

            そのメニュー.Checked = true;

            this.並び替えの変更を知らせる(EventArgs.Empty);
        } // 一覧の並び替えの仕方が変更れた

        /// <summary>
        /// 降順の標識がクリックされた時に発生します。
        /// </summary>
        /// <param name="おくりぬし">降順の標識</param>
        /// <param name="e">おまけの情報</param>
        private void 降順の標識がクリックされた(object おくりぬし, EventArgs e)
        {
            this._降順の標識.IsChecked = !this._降順の標識.IsChecked;

            bool 変更あり = false;

            foreach (ToolStripMenuItem i in this._並び替え順)
            {
                if (i is SortableMenuItem)
                {
                    if (this._降順の標識.IsChecked)
                        ((SortableMenuItem)i).Order = SortOrder.Descending;
                    else
                        ((SortableMenuItem)i).Order = SortOrder.Ascending;

                    変更あり |= i.Checked;
                }
            }

            if (変更あり)
                this.並び替えの変更を知らせる(EventArgs.Empty);
                
        } // 降順の標識がクリックされた-ハンドラ

        /// <summary>
        /// トップ階層メニュー
        /// プレビューウィンドウ
        /// がクックされたさいに発生します。
        /// </summary>
        /// <param name="おくりぬし">クリックされたメニュー</param>
        /// <param name="e">おまけの情報</param>
        private void プレビューがクリックされた(object おくりぬし, EventArgs e)
        {
            PreviewWindow.Open(this._タブパネル);
        }

        /// <summary>
        /// 「全て選択」がクリックされた時に発生します。
        /// </summary>
        private void 全て選択がクリックされた(object おくりぬし, EventArgs e)
        {
            this.全て選択を指示す(EventArgs.Empty);
        }
        #endregion

    } // class SortMenu
}
