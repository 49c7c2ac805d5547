/*
 * Keeps one shared ParseJob queue and a list of HtmlParser threads that all read from it. Enqueue
 * adds a job, and both Enqueue and Rebalance then wake the waiting parsers. They also grow or
 * shrink the parser list to one parser per AnalyzeQueueLimit queued jobs, plus one. Shutdown stops
 * every parser, but a later Enqueue starts new ones again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Queues;

namespace Downloader
{
    /// <summary>
    /// 解析スレッドを管理するクラス
    /// </summary>
    class WorkerPool
    {
        /// <summary>
        /// 解析スレッドのリスト
        /// </summary>
        private List<HtmlParser> parsers;

        /// <summary>
        /// 待ち行列が処理能力を超えているかどうか判定する
        /// </summary>
        public bool IsOverloaded
        {
            // Overloaded once the backlog exceeds ten times the per-parser limit; with a limit of
            // 50 that means more than 500 queued jobs.
            get { return Core.AppContext.Settings.AnalyzeQueueLimit * 10 < jobs.Count; }
        }
        private ThreadSafeQueue<ParseJob> jobs = new ThreadSafeQueue<ParseJob>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WorkerPool()
        {
            parsers = new List<HtmlParser>();
        }

        /// <summary>
        /// 解析スレッド数を調整する
        /// </summary>
        public void Rebalance()
        {
            AdjustParsers();
        }

        /// <summary>
        /// 解析スレッドを全部停止する
        /// </summary>
        public void Shutdown()
        {
            lock (parsers)
            {
                foreach (HtmlParser parser in parsers)
                {
                    parser.Stop();
                }
                parsers.Clear();
            }
        }

        /// <summary>
        /// 仕事を登録してスレッドに渡す
        /// </summary>
        /// <param name="job"></param>
        public void Enqueue(ParseJob job)
        {
            jobs.Enqueue(job);
            AdjustParsers();
        }

        /// <summary>
        /// 解析スレッド数を設定に合わせて修正する
        /// 待機中のスレッドへの通知も兼ねる
        /// </summary>
        private void AdjustParsers()
        {
            lock (jobs)
            {
                // PulseAll wakes every thread waiting on the jobs monitor so that each one
                // rechecks the queue.
                Monitor.PulseAll(jobs);
            }

            // With 120 queued jobs and a limit of 50, count is 3; an empty queue still keeps one
            // parser. A limit of 0 throws DivideByZeroException.
            int count = jobs.Count / Core.AppContext.Settings.AnalyzeQueueLimit + 1;
            lock (parsers)
            {
                // Surplus parsers are stopped and removed from the end of the list first.
                for (; parsers.Count > count; parsers.RemoveAt(parsers.Count - 1))
                {
                    parsers[parsers.Count - 1].Stop();
                }
                for (; parsers.Count < count; )
                {
                    HtmlParser parser = new HtmlParser(jobs);
                    parser.Start();
                    parsers.Add(parser);
                }
            }
        }
    }
}
