/*
 * Tracks a per-host scale factor for the number of simultaneous connections. Slowdown halves a
 * host's scale, Speedup doubles it, and GetScale returns it. A host with no entry counts as 1, and
 * an entry exists only while its scale is below 1. All three methods take the same lock before
 * touching the list.
 */
using System.Collections.Generic;
using Urls;

namespace Throughput
{
    /// <summary>
    /// コネクション数というパラメータを管理する機能を提要します。
    /// </summary>
    class ConnectionThrottle
    {
        /// <summary>
        /// このクラス内で使用し、このクラスのインスタンスと密接に関係する型。
        /// </summary>
        class ThrottleEntry
        {
            /// <summary>
            /// このインスタンスが有効なホスト。
            /// </summary>
            public readonly string host;

            /// <summary>
            /// 同時接続数の倍率。
            /// </summary>
            public float scale;
            /// <summary>
            /// A new entry starts at 0.5, the result of one halving from the implicit 1.
            /// </summary>
            public ThrottleEntry(string host)
            {
                this.host = host;
                scale = 0.5f;
            }
        }

        /// <summary>
        /// オブジェクトをロックするためのオブジェクト。
        /// </summary>
        private object _lock = new object();

        /// <summary>
        /// ホストごとの <see cref="ThrottleEntry"/> のリスト。
        /// </summary>
        private List<ThrottleEntry> _entries = new List<ThrottleEntry>();

        #region メソッド

        /// <summary>
        /// 失敗回数加算。
        /// </summary>
        /// <param name="url">対象の <see cref="UrlInfo"/>。</param>
        public void Slowdown(UrlInfo url)
        {
            lock (_lock)
            {
                foreach (ThrottleEntry entry in _entries)
                {
                    // Hosts are compared by exact string equality, so hosts that differ only in
                    // letter case get separate entries.
                    if (entry.host == url.Host)
                    {
                        // Repeated slowdowns go 0.5, 0.25, 0.125 and so on, with no lower bound.
                        entry.scale /= 2;
                        return;
                    }
                }
                // First slowdown for this host.
                _entries.Add(new ThrottleEntry(url.Host));
            }
        }

        /// <summary>
        /// 失敗回数減算。
        /// </summary>
        /// <param name="url">対象の <see cref="UrlInfo"/>。</param>
        public void Speedup(UrlInfo url)
        {
            lock (_lock)
            {
                // A host without an entry is left untouched, since its scale is already 1.
                foreach (ThrottleEntry entry in _entries)
                {
                    if (entry.host == url.Host)
                    {
                        // Example: 0.25 becomes 0.5 and stays. 0.5 becomes 1, which removes the
                        // entry, so GetScale returns 1 again.
                        entry.scale *= 2;
                        if (1 <= entry.scale)
                            _entries.Remove(entry);
                        // Returning right after Remove ends the foreach before it steps through
                        // the modified list.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 同時接続数の倍率を返します。
        /// </summary>
        /// <param name="url">対象の <see cref="UrlInfo"/>。</param>
        /// <returns>同時接続数の倍率。</returns>
        public float GetScale(UrlInfo url)
        {

            lock (_lock)
            {
                foreach (ThrottleEntry entry in _entries)
                {
                    if (entry.host == url.Host)
                    {
                        return entry.scale;
                    }
                }
                // Default for a host that has no entry.
                return 1;
            }


        }

        #endregion
    }
}
