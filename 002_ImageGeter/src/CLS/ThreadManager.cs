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
	}
}
