using System.Collections.Generic;
using System.Threading;

namespace Threading.Runner
{
    class ThreadRunner
    {
        /// <summary>
        /// スレッド数上限
        /// </summary>
        private int maxThreads;

        /// <summary>
        /// WorkerThread群
        /// </summary>
        private Queue<Worker> workers;

        /// <summary>
        /// 工場の名称
        /// </summary>
        private string name;

        /// <summary>
        /// スレッド操作のクリティカルセクションを作る
        /// </summary>
        private object syncRoot;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="e">名称</param>
        public ThreadRunner(string e)
            : this(e, 1)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="e">名称</param>
        /// <param name="x">同時に動作させられるスレッド数</param>
        public ThreadRunner(string e, int x)
        {
            syncRoot = new object();

            workers = new Queue<Worker>();
            name = e;
            maxThreads = x;
        }

        /// <summary>
        /// 処理を待機中のスレッドに渡して実行します。待機中のスレッドがなければ新しく作ります。
        /// </summary>
        /// <param name="e">処理</param>
        public void bix(ThreadStart e)
        {
            Worker worker = null;
            lock (syncRoot)
            {
                if (workers.Count != 0)
                    worker = workers.Dequeue();
            }
            if (worker == null)
                worker = new Worker(name);
            worker.Assign(e, new WorkerCallback(ReturnWorker));
        }

        /// <summary>
        /// 処理を終えたスレッドを上限まで待機させ、超えた分は消します。
        /// </summary>
        private void ReturnWorker(Worker worker)
        {
            lock (syncRoot)
            {
                if (workers.Count < maxThreads)
                {
                    workers.Enqueue(worker);
                    return;
                }
            }
            worker.Stop();
        }

        /// <remarks>
        /// 処理を受け取って別スレッドで実行する
        /// </remarks>
        private class Worker
        {
            private ThreadStart task;
            private Thread thread;
            private object lockObject;
            private volatile bool stopping;
            private WorkerCallback callback;

            /// <summary>
            /// 仕事をする人を作る
            /// </summary>
            /// <param name="e">人の名前</param>
            public Worker(string e)
            {
                lockObject = new object();
                stopping = false;

                thread = new Thread(WorkLoop);
                thread.IsBackground = true;
                thread.Name = e;
                thread.Start();
            }

            /// <summary>
            /// 処理を渡して通知を送信します
            /// </summary>
            /// <param name="e">処理</param>
            /// <param name="x">戻すためのデリゲート</param>
            public void Assign(ThreadStart e, WorkerCallback x)
            {
                lock (lockObject)
                {
                    callback = x;
                    task = e;
                    Monitor.Pulse(lockObject);
                }
            }

            /// <summary>
            /// 人を消します
            /// </summary>
            public void Stop()
            {
                lock (lockObject)
                {
                    stopping = true;
                    Monitor.Pulse(lockObject);
                }
            }

            /// <summary>
            /// 労働力
            /// </summary>
            private void WorkLoop()
            {
                while (true)
                {
                    lock (lockObject)
                    {
                        if (task == null)
                        {
                            if (stopping) break;
                            Monitor.Wait(lockObject);
                        }
                    }

                    if (stopping) return;

                    task();
                    task = null;
                    callback(this);
                }
            }
        }

        /// <summary>
        /// 戻すための委譲
        /// </summary>
        /// <param name="ThreadData">処理に使ったスレッド</param>
        private delegate void WorkerCallback(Worker ThreadData);

    }
}
