using System;
using System.Threading;
using Throughput;

namespace Network
{
    /// <summary>
    /// 受信したバイト数を速度計に渡し、帯域制限を超えないように読み込みを待たせます。
    /// </summary>
    static class TrafficMonitor
    {
        static readonly object syncRoot = new object();
        static DateTime windowStart = DateTime.Now;
        static long windowBytes;

        /// <summary>
        /// 読み込みの前に呼び出し、この 1 秒間の受信量が帯域制限 (Mbps) に達していれば待ちます。
        /// </summary>
        public static void BeginRead()
        {
            while (true)
            {
                int limit = Core.AppContext.Settings.BandwidthLimit;
                if (limit <= 0)
                    return;
                long bytesPerSecond = (long)limit * 1024 * 1024 / 8;
                int wait;
                lock (syncRoot)
                {
                    double elapsed = (DateTime.Now - windowStart).TotalSeconds;
                    if (elapsed >= 1.0)
                    {
                        windowStart = DateTime.Now;
                        windowBytes = 0;
                        return;
                    }
                    if (windowBytes < bytesPerSecond)
                        return;
                    wait = (int)((1.0 - elapsed) * 1000) + 1;
                }
                Thread.Sleep(wait);
            }
        }

        /// <summary>
        /// 読み込んだバイト数を記録します。
        /// </summary>
        public static void EndRead(int bytes)
        {
            if (bytes <= 0)
                return;
            lock (syncRoot)
                windowBytes += bytes;
            SpeedMeter.Instance.AddBytes(bytes);
        }
    }
}
