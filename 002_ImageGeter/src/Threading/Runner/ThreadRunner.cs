/*
 * Runs tasks on reusable background threads. Run hands a task to an idle Worker from the queue, or
 * starts a new one when none is idle. When a task returns, the worker calls ReturnWorker, which
 * keeps it idle while fewer than maxThreads are waiting and otherwise stops it. maxThreads
 * therefore limits idle threads, not running ones. Each Worker sleeps on its own lock until it is
 * given a task or told to stop.
 */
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
        /// <param name="name">名称</param>
        public ThreadRunner(string name)
            : this(name, 1)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="maxThreads">同時に動作させられるスレッド数</param>
        public ThreadRunner(string name, int maxThreads)
        {
            syncRoot = new object();

            workers = new Queue<Worker>();
            this.name = name;
            this.maxThreads = maxThreads;
        }

        /// <summary>
        /// 処理を待機中のスレッドに渡して実行します。待機中のスレッドがなければ新しく作ります。
        /// </summary>
        /// <param name="task">処理</param>
        public void Run(ThreadStart task)
        {
            Worker worker = null;
            lock (syncRoot)
            {
                // Idle workers are reused in FIFO order; the queue only holds workers that have
                // finished a task.
                if (workers.Count != 0)
                    worker = workers.Dequeue();
            }
            // With no idle worker a new thread is started, so concurrent Run calls are not limited
            // by maxThreads.
            if (worker == null)
                worker = new Worker(name);
            // The callback brings the worker back to this runner once the task returns.
            worker.Assign(task, new WorkerCallback(ReturnWorker));
        }

        /// <summary>
        /// 処理を終えたスレッドを上限まで待機させ、超えた分は消します。
        /// </summary>
        private void ReturnWorker(Worker worker)
        {
            lock (syncRoot)
            {
                // Example: with maxThreads 1 and one worker already idle, a second worker that
                // finishes is stopped and its thread ends.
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
            /// <param name="name">人の名前</param>
            public Worker(string name)
            {
                lockObject = new object();
                stopping = false;

                // The thread starts at once and waits in WorkLoop; as a background thread it does
                // not keep the process alive.
                thread = new Thread(WorkLoop);
                thread.IsBackground = true;
                thread.Name = name;
                thread.Start();
            }

            /// <summary>
            /// 処理を渡して通知を送信します
            /// </summary>
            /// <param name="task">処理</param>
            /// <param name="callback">戻すためのデリゲート</param>
            public void Assign(ThreadStart task, WorkerCallback callback)
            {
                lock (lockObject)
                {
                    this.callback = callback;
                    this.task = task;
                    // Task and callback are set under the lock before the pulse, so the waiting
                    // loop sees both when it wakes.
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
                        // A task assigned before the thread first takes the lock is found here
                        // without waiting.
                        if (task == null)
                        {
                            if (stopping) break;
                            Monitor.Wait(lockObject);
                        }
                    }

                    // Checked after leaving the lock, so a worker stopped while idle returns
                    // instead of running a task.
                    if (stopping) return;

                    // The task runs outside the lock. task is cleared before the callback, because
                    // after the callback another thread may assign a new task, which a later clear
                    // would wipe out.
                    task();
                    task = null;
                    callback(this);
                }
            }
        }

        /// <summary>
        /// 戻すための委譲
        /// </summary>
        /// <param name="worker">処理に使ったスレッド</param>
        private delegate void WorkerCallback(Worker worker);

    }
}
