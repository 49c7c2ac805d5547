/*
 * Unbounded FIFO queue in which each call locks the inner Queue. A Count check followed by Dequeue
 * is not atomic, and Dequeue on an empty queue throws, so consumers such as HtmlParser hold their
 * own lock across both calls.
 */
using System.Collections.Generic;

namespace Queues
{
	/// <summary>
	/// 情報を追加し続けると無制限にメモリを消費します
	/// マルチスレッド対応の無制限キューです
	/// </summary>
	class ThreadSafeQueue<T>
	{
		protected Queue<T> items;

		public int Count
		{
			get
			{
				lock (items)
				{
					return items.Count;
				}
			}
		}

		public ThreadSafeQueue()
		{
			items = new Queue<T>();
		}

		public void Enqueue(T item)
		{
			lock (items)
			{
				items.Enqueue(item);
			}
		}

		public T Dequeue()
		{
			T ret;
			lock (items)
			{
				ret = items.Dequeue();
			}
			return ret;
		}

		public void Clear()
		{
			lock (items)
			{
				items.Clear();
			}
		}
	}
}
