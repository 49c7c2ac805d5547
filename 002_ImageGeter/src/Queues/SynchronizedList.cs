using System.Collections;
using System.Collections.Generic;

namespace Queues
{
    /// <summary>
    /// 操作ごとに SyncRoot でロックするリストです。列挙する間は呼び出し側が SyncRoot をロックします。
    /// </summary>
    class SynchronizedList<T> : IEnumerable<T>
    {
        private readonly List<T> items;
        private readonly object syncRoot = new object();

        public SynchronizedList(List<T> list)
        {
            items = list;
        }

        public object SyncRoot
        {
            get { return syncRoot; }
        }

        public int Count
        {
            get { lock (syncRoot) return items.Count; }
        }

        public bool Contains(T item)
        {
            lock (syncRoot) return items.Contains(item);
        }

        public void Add(T item)
        {
            lock (syncRoot) items.Add(item);
        }

        public bool Remove(T item)
        {
            lock (syncRoot) return items.Remove(item);
        }

        public void Clear()
        {
            lock (syncRoot) items.Clear();
        }

        public T[] ToArray()
        {
            lock (syncRoot) return items.ToArray();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
