using System;
using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// 具データ出納係
    /// </summary>
    class ItemList : List<UrlEntry2> // 具データ
    {
        /// <summary>
        /// 状態ごとの件数
        /// </summary>
        private DownloadManager.QueueCounts _範囲;
        public DownloadManager.QueueCounts SizeTotal
        {
            get { return this._範囲; }
        }

        /// <summary>
        /// 状態の変化を知らせる先
        /// </summary>
        private ItemCache _合いの手;
        public ItemCache RefreshTarget
        {
            get { return this._合いの手; }
            set { this._合いの手 = value; }
        }

        /// <summary>
        /// 固定するために案を入れて置く場所です
        /// </summary>
        private Object _排他制御用 = new Object();

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public ItemList()
        {
            this._範囲 = new DownloadManager.QueueCounts();
        }

        /// <summary>
        /// 具データを追加します。
        /// </summary>
        /// <param name="新しいデータ">追加されるデータ</param>
        public void AddItem(UrlEntry2 新しいデータ)
        {
            新しいデータ.StateChanged += new UrlEntry2.StateChangedHandler(this.データの状態が変更された);

            this.Add(新しいデータ);
            this._範囲 = DownloadManager.QueueCounts.Increment(this._範囲, 新しいデータ.State);

            新しいデータ.Display.Refresh();
        }

        /// <summary>
        /// 具データを全て消去します
        /// </summary>
        public void ClearAll()
        {
            this._範囲 = new DownloadManager.QueueCounts();
            base.Clear();
        }

        /// <summary>
        /// 具データを消去します。
        /// </summary>
        /// <param name="消されるデータ">消去対象となるデータ</param>
        public void RemoveItems(UrlEntry2[] 消されるデータ)
        {
            foreach (UrlEntry2 i in 消されるデータ)
            {
                i.StateChanged -= this.データの状態が変更された;

                // 一覧を更新します
                base.Remove(i);
                this._範囲 = DownloadManager.QueueCounts.Decrement(this._範囲, i.State);
            }
        } // 消去します。

        /// <summary>
        /// 具データの状態が変更された時に発生します。
        /// </summary>
        /// <param name="おくりぬし">更新された画像</param>
        /// <param name="e">おまけの情報</param>
        private void データの状態が変更された(object おくりぬし, UrlEntry2.StateChange e)
        {
            lock (this._排他制御用)
            {
                // 旧状態の件数を減らす
                this._範囲 = DownloadManager.QueueCounts.Decrement(this._範囲, e.OldState);
                // 新状態の件数を増やす
                this._範囲 = DownloadManager.QueueCounts.Increment(this._範囲, e.NewState);

                if ((e.NewState == UrlEntry2.StateFlags.規可済)
                || (e.NewState == UrlEntry2.StateFlags.規封))
                {
                    if (this._合いの手 != null)
                    {
                        this._合いの手.Tick();
                    }
                }

            }
        } // 具データの状態が変更された時に発生します。
    } // class 具データ
    

}
