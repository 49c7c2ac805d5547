/*
 * Runs one background consumer thread that takes ParseJob items from a shared queue and processes
 * each one outside the lock. When the queue is empty the thread waits up to one second on the
 * queue object. Stop sets a flag that is checked between jobs, so it takes effect within about a
 * second even if no producer pulses.
 */
using System.Threading;
using Core;
using Queues;

namespace Downloader
{
	/// <summary>
	/// 非同期Html解析用スレッドクラス
	/// </summary>
	partial class HtmlParser
	{
		private Thread m_thread;
		private ThreadSafeQueue<ParseJob> m_que;
		private volatile bool m_threadStop;
		public HtmlParser(ThreadSafeQueue<ParseJob> queue)
		{
			m_que = queue;
		}

		public void Start()
		{
			m_thread = new Thread(ThreadStartHelper.WrapStart(this.ThreadMethod));
			m_thread.Name = "Html解析";
			m_thread.IsBackground = true;
			m_thread.Start();
		}
		public void Stop()
		{
			m_threadStop = true;
		}

		private void ThreadMethod()
		{
			while (!m_threadStop)
			{
				ParseJob job = null;
				lock (m_que)
				{
					if (m_que.Count == 0)
						Monitor.Wait(m_que, 1000);
					else
						job = m_que.Dequeue();
				}
				if (job != null)
					job.Process();
			}
		}
	}
}
