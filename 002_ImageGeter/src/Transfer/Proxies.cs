using System.Collections.Generic;
using System.IO;
using Urls;

namespace Transfer
{
    /// <summary>
    /// プロキシを使わず、URL のホストへ直接接続します。
    /// </summary>
    class NoProxy : IKeyResolver
    {
        public TransferBase Resolve(UrlInfo url)
        {
            return new ValueReference(url);
        }
    }

    /// <summary>
    /// "host:port" で指定した 1 つのプロキシを使います。
    /// </summary>
    class HostProxy : IKeyResolver
    {
        readonly CountedReference proxy;

        public HostProxy(string hostAndPort)
        {
            proxy = new CountedReference(hostAndPort);
        }

        public TransferBase Resolve(UrlInfo url)
        {
            return proxy;
        }
    }

    /// <summary>
    /// プロキシ一覧ファイルの各行 ("host:port") を、接続回数ごとに順に切り替えて使います。
    /// </summary>
    class FileProxy : IKeyResolver
    {
        readonly List<CountedReference> proxies = new List<CountedReference>();
        readonly int frequency;
        readonly object syncRoot = new object();
        int index;
        int count;

        public FileProxy(string fileName, int connectFrequency)
        {
            frequency = connectFrequency < 1 ? 1 : connectFrequency;
            if (!File.Exists(fileName))
                return;
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line.Trim().Length == 0)
                    continue;
                try
                {
                    proxies.Add(new CountedReference(line.Trim()));
                }
                catch (System.FormatException)
                {
                }
                catch (System.IndexOutOfRangeException)
                {
                }
            }
        }

        public TransferBase Resolve(UrlInfo url)
        {
            lock (syncRoot)
            {
                if (proxies.Count == 0)
                    return new ValueReference(url);
                if (count >= frequency)
                {
                    count = 0;
                    index = (index + 1) % proxies.Count;
                }
                count++;
                return proxies[index];
            }
        }
    }
}
