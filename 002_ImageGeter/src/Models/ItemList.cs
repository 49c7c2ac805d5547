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
        private DownloadManager.QueueCounts _counts;
        public DownloadManager.QueueCounts SizeTotal
        {
            get { return this._counts; }
        }

        /// <summary>
        /// 状態の変化を知らせる先
        /// </summary>
        private ItemCache _refreshTarget;
        public ItemCache RefreshTarget
        {
            get { return this._refreshTarget; }
            set { this._refreshTarget = value; }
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
            this._counts = new DownloadManager.QueueCounts();
        }

        /// <summary>
        /// 具データを追加します。
        /// </summary>
        /// <param name="新しいデータ">追加されるデータ</param>
        public void AddItem(UrlEntry2 新しいデータ)
        {
            新しいデータ.StateChanged += new UrlEntry2.StateChangedHandler(this.データの状態が変更された);

            this.Add(新しいデータ);
            this._counts = DownloadManager.QueueCounts.Increment(this._counts, 新しいデータ.State);

            新しいデータ.Display.Refresh();
        }

        /// <summary>
        /// 具データを全て消去します
        /// </summary>
        public void ClearAll()
        {
            this._counts = new DownloadManager.QueueCounts();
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
                this._counts = DownloadManager.QueueCounts.Decrement(this._counts, i.State);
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
                this._counts = DownloadManager.QueueCounts.Decrement(this._counts, e.OldState);
                // 新状態の件数を増やす
                this._counts = DownloadManager.QueueCounts.Increment(this._counts, e.NewState);

                if ((e.NewState == UrlEntry2.StateFlags.Stopped)
                || (e.NewState == UrlEntry2.StateFlags.Removed))
                {
                    if (this._refreshTarget != null)
                    {
                        this._refreshTarget.Tick();
                    }
                }

            }
        } // 具データの状態が変更された時に発生します。
    } // class 具データ
    

}
