/*
 * Makes thumbnails one at a time on a single background thread. The constructor starts
 * MakeThumbnails on a shared runner with one thread. That loop sleeps on syncRoot until the
 * service is active, not suspended, signalled and holding queued panels. Add, the Suspended setter
 * and Stop all change flags and then pulse syncRoot through the HasWork setter, so the loop
 * rechecks its condition. Nothing is made until Suspended is set to false, because waiting starts
 * true.
 */
using System.Threading;
using Threading.Runner;

namespace App.Downloads
{
    /// <summary>
    /// サムネイルを作る工場
    /// </summary>
    partial class ThumbnailService
    {
        /// <summary>
        /// 起動できるかどうかを設定する
        /// </summary>
        public bool HasWork
        {
            // The flag is stored before the pulse so the woken worker sees it; setting false also
            // wakes the worker, which is how Stop reaches it.
            set
            {
                hasWork = value;
                lock (syncRoot)
                {
                    Monitor.Pulse(syncRoot);
                }
            }
        }


        /// <summary>
        /// サムネイルが有効かどうか
        /// </summary>
        private volatile bool active;

        /// <summary>
        /// サムネイルを作るタイミングをスレッドに知らせる。
        /// </summary>
        private volatile bool hasWork;

        /// <summary>
        /// 1ミリ秒の具合がわからない間は、サムネイルを作らない。
        /// </summary>
        private bool waiting;

        /// <summary>
        /// サムネイルを作る対象の待ち行列
        /// </summary>
        private ThumbnailQueue queue = new ThumbnailQueue();

        /// <summary>
        /// queueを操作するときに利用する。
        /// </summary>
        private object syncRoot = new object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThumbnailService()
        {
            active = false;

            // Starting suspended means queued panels wait until a caller sets Suspended to false.
            waiting = true;

            // The loop occupies the runner's thread and only returns after Stop clears active.
            runner.Run(new ThreadStart(MakeThumbnails));
        }

        /// <summary>
        /// 待ち行列のサムネイルを取り下げます
        /// </summary>
        public void ClearQueue()
        {
            // Only pending panels are dropped; a panel the worker has already dequeued still gets
            // its thumbnail loaded.
            lock (syncRoot) queue.Clear();
        }

        /// <summary>
        /// サムネイルを作る対象を待ち行列に加えます
        /// </summary>
        public void Add(ThumbnailPanel[] items)
        {
            // The whole batch is enqueued under one lock, so the worker cannot dequeue while the
            // batch is half added.
            lock (syncRoot)
            {
                foreach (ThumbnailPanel item in items)
                    queue.Enqueue(item);
            }
            HasWork = true;
        }

        /// <summary>
        /// 止めている間はサムネイルを作らない
        /// </summary>
        public bool Suspended
        {
            set
            {
                waiting = value;
                // Reassigning hasWork through the property only pulses the worker, so it sees the
                // new waiting value.
                HasWork = hasWork;
            }
        }

        /// <summary>
        /// サムネイルを作るスレッドを終わらせます
        /// </summary>
        public void Stop()
        {
            // active is cleared before the pulse, so the woken worker leaves its wait loop and
            // returns.
            active = false;
            HasWork = false;
        }

        /// <summary>
        /// 待ち行列のサムネイルを順に作るスレッドの処理
        /// </summary>
        private void MakeThumbnails()
        {
            active = true;
            while (true)
            {
                ThumbnailPanel item;
                lock (syncRoot)
                {
                    // Waits while suspended, unsignalled or empty. Example: after Add while still
                    // suspended, the worker wakes, sees waiting true and waits again.
                    while (active && (waiting || !hasWork || queue.Count == 0))
                        Monitor.Wait(syncRoot);
                    if (!active)
                        return;
                    item = queue.Dequeue();
                }
                // LoadThumbnail runs outside the lock so Add and ClearQueue are not blocked
                // meanwhile; panels disposed while queued are skipped.
                if (!item.IsDisposed)
                    item.LoadThumbnail();
            }
        }

        /// <summary>
        /// サムネイルを作るスレッドを動かすオブジェクト
        /// </summary>
        private static ThreadRunner runner = new ThreadRunner("ThumbnailMaker", 1);
    }
}
