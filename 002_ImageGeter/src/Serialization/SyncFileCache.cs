using System;
using System.IO;
using System.Collections.Generic;
// 独自使用
using Models;
using Transfer;

namespace Serialization
{
	class SyncFileCache : IListWriter
	{
		#region メンバ変数

		/// <summary>
		/// ロック用のオブジェクト。
		/// </summary>
		private object _lock;

		ISearchProvider _provider;

		#endregion

		#region 構築

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		public SyncFileCache(ISearchProvider manager)
		{
			_provider = manager;
			_lock = new object();
		}

		#endregion

		/// <summary>
		/// 自動保存。
		/// </summary>
		public void Save(bool flag, List<QueueEntry> list, string keyword)
		{
			string dirPath = _provider.Category.GetPath(keyword);
            lock (_lock) _provider.SearchInto(flag, list, dirPath, false);
		}

		/// <summary>
		/// 直接保存。
		/// </summary>
		public void Load(bool flag, List<QueueEntry> list, string keyword)
		{
			string dirPath = _provider.Category.GetPath(keyword);
			lock (_lock) _provider.SearchInto(flag, list, dirPath, true);
		}

        /// <summary>
        /// キーワード指定で監視予約
        /// </summary>
        public Dictionary<string, QueueEntry> ReadAll(string raw)
        {
            Dictionary<string, QueueEntry> entries = new Dictionary<string, QueueEntry>();

            FileInfo[] info = _provider.Category.GetFiles(raw);
            foreach (FileInfo fi in info)
            {
                List<QueueEntry> rr = _provider.Search(fi.FullName);
                foreach (QueueEntry w in rr) {
                    if (w.Age < Core.AppContext.Settings.ReservedWatchDays)
                    {
                        entries[w.Source.AbsoluteUri] = w;
                    }
                }
            }

            // ステータスファイルが複数あったら、作り直す
            if (2 <= info.Length)
            {
                string dirPath = _provider.Category.GetPath(raw);
                lock (_lock)
                {
                    List<QueueEntry> list = new List<QueueEntry>(entries.Values);
                    _provider.SearchInto(false, list, dirPath, false);
                    _provider.Category.Clean(dirPath, raw);
                }
            }

            return entries;
        }

        /// <summary>
        /// 保存した直接保存情報を削除
        /// </summary>
        public void Invalidate(string raw)
        {
            string keyword = string.Empty;
            _provider.Category.Clean(keyword, raw);
        }
	}
}
