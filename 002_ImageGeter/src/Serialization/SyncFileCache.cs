/*
 * Persists per-site QueueEntry lists through an ISearchProvider, which supplies the directory
 * path, the file list and the read and write routines. Writes take a private lock, so saves
 * through one instance do not overlap. ReadAll merges all status files for a site into one
 * dictionary keyed by absolute URI. When it finds more than one file, it writes the merged set
 * back and has the finder clean up.
 */
using System;
using System.IO;
using System.Collections.Generic;
// 独自使用
using Models;
using Transfer;

namespace Serialization
{
	/// <summary>
	/// Implements IListWriter on top of the provider's file routines.
	/// </summary>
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
		public SyncFileCache(ISearchProvider provider)
		{
			_provider = provider;
			_lock = new object();
		}

		#endregion

		/// <summary>
		/// 自動保存。
		/// </summary>
		public void Save(bool writeEmpty, List<QueueEntry> list, string site)
		{
			string dirPath = _provider.Finder.GetPath(site);
            // The path is resolved outside the lock, and only the write is serialised. The final
            // argument, false, is the only difference from SaveMerged.
            lock (_lock) _provider.WriteFile(writeEmpty, list, dirPath, false);
		}

		/// <summary>
		/// 直接保存。
		/// </summary>
		public void SaveMerged(bool writeEmpty, List<QueueEntry> list, string site)
		{
			string dirPath = _provider.Finder.GetPath(site);
			// Same as Save, except that it passes true as the last WriteFile argument.
			lock (_lock) _provider.WriteFile(writeEmpty, list, dirPath, true);
		}

        /// <summary>
        /// キーワード指定で監視予約
        /// </summary>
        public Dictionary<string, QueueEntry> ReadAll(string site)
        {
            Dictionary<string, QueueEntry> entries = new Dictionary<string, QueueEntry>();

            FileInfo[] files = _provider.Finder.GetFiles(site);
            foreach (FileInfo file in files)
            {
                foreach (QueueEntry entry in _provider.ReadFile(file.FullName)) {
                    // Entries whose Age is ReservedWatchDays or more are dropped. Example: with a
                    // setting of 7, Age 6 stays and Age 7 is dropped.
                    if (entry.Age < Core.AppContext.Settings.ReservedWatchDays)
                    {
                        // Indexer assignment means a later file's entry with the same URI replaces
                        // an earlier one, so the file order from GetFiles decides which entry
                        // wins.
                        entries[entry.Source.AbsoluteUri] = entry;
                    }
                }
            }

            // ステータスファイルが複数あったら、作り直す
            if (2 <= files.Length)
            {
                // Two or more files trigger a rewrite of the filtered, merged entries, followed by
                // Clean on the directory. A single file is left as it is, even if some of its
                // entries were filtered out.
                string dirPath = _provider.Finder.GetPath(site);
                lock (_lock)
                {
                    List<QueueEntry> list = new List<QueueEntry>(entries.Values);
                    _provider.WriteFile(false, list, dirPath, false);
                    _provider.Finder.Clean(dirPath, site);
                }
            }

            return entries;
        }

        /// <summary>
        /// 保存した直接保存情報を削除
        /// </summary>
        public void Invalidate(string site)
        {
            // Clean receives an empty path here rather than the site directory.
            _provider.Finder.Clean(string.Empty, site);
        }
	}
}
