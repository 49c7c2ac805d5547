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

            waiting = true;

            runner.bix(new ThreadStart(bis));
        }

        /// <summary>
        /// 待ち行列のサムネイルを取り下げます
        /// </summary>
        public void ProcessPending()
        {
            lock (syncRoot) queue.Clear();
        }

        /// <summary>
        /// サムネイルを作るスレッドを動かすオブジェクト
        /// </summary>
        private static ThreadRunner runner = new ThreadRunner("ThumbnailMaker", 1);
    }
}
