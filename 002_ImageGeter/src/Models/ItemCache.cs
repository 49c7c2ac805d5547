namespace Models
{
    partial class ItemCache
    {
        readonly System.Collections.Generic.Dictionary<string, QueueEntry> items;
        readonly Model.NodeSettings nodeSettings;
        int tickCount;
        readonly Serialization.IListWriter writer;
        readonly Model.ExportKind exportKind;

        public void Tick()
        {
            tickCount++;
            if (Core.AppContext.Settings.AutoSaveFileCount != 0 && Core.AppContext.Settings.AutoSaveFileCount <= tickCount)
            {
                SaveList(false);
                tickCount = 0;
            }
            return;
        }

        public ItemCache(Model.NodeSettings settings)
        {
            exportKind = Core.AppContext.Settings.GetFileSaveType;
            writer = Serialization.FileTypeRegistry.CreateWriter(exportKind);
            items = new System.Collections.Generic.Dictionary<string, QueueEntry>(10000);
            nodeSettings = settings;
            LoadList();
            tickCount = 0;
            return;
        }

        public QueueEntry[] GetItemsForFiles(System.IO.FileInfo[] files)
        {
            System.Collections.Generic.List<QueueEntry> result = new System.Collections.Generic.List<QueueEntry>();
            System.Collections.Generic.Dictionary<string, QueueEntry> byPath = new System.Collections.Generic.Dictionary<string, QueueEntry>();
            foreach (QueueEntry entry in Snapshot)
            {
                if (entry.SavedFile != null)
                {
                    if (entry.SavedFile.Exists == false)
                    {
                        entry.SavedFile = null;
                    }
                    else
                    {
                        if (entry.Selected == false)
                        {
                            byPath[entry.SavedFile.FullName.ToLower()] = entry;
                        }
                    }
                }
            }
            QueueEntry found;
            foreach (System.IO.FileInfo file in files)
            {
                found = null;
                if (byPath.TryGetValue(file.FullName.ToLower(), out found) == true)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        public bool GetOrAdd(Urls.UrlInfo url, out QueueEntry entry)
        {
            bool result;
            System.Threading.Monitor.Enter(items);
            try
            {
                items.TryGetValue(url.Key, out entry);
                if (entry != null)
                {
                    result = true;
                    entry.ResetAttempts();
                }
                else
                {
                    result = false;
                    entry = new QueueEntry(url);
                    items.Add(entry.Source.Key, entry);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(items);
            }
            return result;
        }

        public void RemoveCompleted()
        {
            System.Collections.Generic.List<QueueEntry> list;
            System.Threading.Monitor.Enter(items);
            try
            {
                list = new System.Collections.Generic.List<QueueEntry>(items.Values);
                foreach (QueueEntry entry in list)
                {
                    if (entry.Kind == QueueEntry.EntryKind.Secondary)
                        items.Remove(entry.Source.Key);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(items);
            }
            return;
        }

        public void UpdateItems(UrlEntry2[] entries)
        {
            System.Threading.Monitor.Enter(items);
            try
            {
                foreach (UrlEntry2 entry in entries)
                {
                    if (items.ContainsKey(entry.Entry.Source.Key) == true)
                        items.Remove(entry.Entry.Source.Key);
                    items.Add(entry.Entry.Source.Key, entry.Entry);
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(items);
            }
            return;
        }

        public QueueEntry[] Snapshot
        {
            get
            {
                System.Collections.Generic.List<QueueEntry> list;
                QueueEntry[] result;
                System.Threading.Monitor.Enter(items);
                try
                {
                    list = new System.Collections.Generic.List<QueueEntry>(items.Values);
                    result = list.ToArray();
                }
                finally
                {
                    System.Threading.Monitor.Exit(items);
                }
                return result;
            }
        }
    }
}

namespace Models
{
    partial class ItemCache
    {
        /// <summary>
        /// 履歴を置くサイトフォルダ(設定フォルダからの名前。ルートは設定フォルダそのもの)
        /// </summary>
        string Site
        {
            get { return nodeSettings.Data.TreeNodeType == Model.PriorityKind.Root ? string.Empty : nodeSettings.Name; }
        }

        /// <summary>
        /// サイトフォルダの履歴を読み込みます。保存日数を過ぎた項目は読み込まれません。
        /// </summary>
        public void LoadList()
        {
            System.Collections.Generic.Dictionary<string, QueueEntry> read = writer.ReadAll(Site);
            lock (items)
            {
                foreach (QueueEntry entry in read.Values)
                    items[entry.Source.Key] = entry;
            }
        }

        /// <summary>
        /// 自動保存。
        /// </summary>
        public void SaveList(bool writeEmpty)
        {
            writer.Save(writeEmpty, new System.Collections.Generic.List<QueueEntry>(Snapshot), Site);
        }

        /// <summary>
        /// 直接保存。履歴ファイルをひとつにまとめます。
        /// </summary>
        public void SaveData(bool writeEmpty)
        {
            writer.SaveMerged(writeEmpty, new System.Collections.Generic.List<QueueEntry>(Snapshot), Site);
        }

        public void SaveData(UrlEntry2[] entries)
        {
            UpdateItems(entries);
        }

        /// <summary>
        /// 取得履歴とその保存ファイルを消します。
        /// </summary>
        public void ClearHistory()
        {
            lock (items)
                items.Clear();
            writer.Invalidate(Site);
        }

        /// <summary>
        /// 接続を止めたとき、履歴をひとつのファイルにまとめて保存します。
        /// </summary>
        public void Refresh(bool force)
        {
            tickCount = 0;
            SaveData(force);
        }
    }
}
