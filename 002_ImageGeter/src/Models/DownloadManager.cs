using System;
using System.Collections.Generic;
using System.Threading;
using Model;
using Urls;
using Extraction;

namespace Models
{
    /// <summary>
    /// ダウンロードページクローラーデータ
    /// </summary>
    internal partial class DownloadManager
    {
        /// <summary>項目追加イベントを表します。</summary>
        public event ItemsEventHandler ItemsAdded;

        private void OnItemsAdded(ItemsEventArgs e)
        {
            if (ItemsAdded != null) ItemsAdded(this, e);
        }

        public delegate void ItemsEventHandler(object sender, ItemsEventArgs e); //sender=DownloadManager

        /// <summary>項目削除イベントを表します。</summary>
        public event ItemsEventHandler ItemsChanged;

        private void OnItemsChanged(ItemsEventArgs e)
        {
            if (ItemsChanged != null) ItemsChanged(this, e);
        }

        /// <summary>項目更新イベントを表します。</summary>
        public event ItemEventHandler ItemUpdated;

        private void OnItemUpdated(ItemEventArgs e)
        {
            if (ItemUpdated != null) ItemUpdated(this, e);
        }

        /// <summary>項目更新イベント ハンドラを表します。</summary>
        public delegate void ItemEventHandler(object sender, ItemEventArgs e); //senderはDownloadManager

        /// <summary>状態変化イベントを表します。</summary>
        public event System.EventHandler StateChanged;

        private void OnStateChanged(System.EventArgs e)
        {
            if (StateChanged != null) StateChanged(this, e);
        }

        /// <summary>終了済み項目の削除完了イベントを表します。</summary>
        public event System.EventHandler Cleared;

        private void OnCleared(System.EventArgs e)
        {
            if (Cleared != null) Cleared(this, e);
        }

        /// <summary>ページのステータス数を表すデータ構造を返します。</summary>
        public QueueCounts Counts
        {
            get
            {
                return items.SizeTotal;
            }
        }

        /// <summary>項目の配列を返します。</summary>
        public UrlEntry2[] ItemsSnapshot
        {
            get
            {
                lock (itemsLock)
                {
                    return items.ToArray();
                }
            }
        }

        /// <summary>処理中の項目がないかどうかを返します。</summary>
        public bool IsIdle
        {
            get
            {
                QueueCounts counts = Counts;
                int total = counts.Active + counts.Paused + counts.Failed + counts.Analyzing;
                return (total == 0 && !updating);
            }
        }

        /// <summary>項目が1つ以上存在する場合はtrueが返されます。</summary>
        public bool HasActiveItems
        {
            get
            {
                QueueCounts counts = Counts;
                int total = counts.Waiting + counts.Active + counts.Paused + counts.Failed + counts.Analyzing;
                return total != 0;
            }
        }

        public ItemList FailedItems
        {
            get
            {
                return GetItems(UrlEntry2.StateFlags.Hold | UrlEntry2.StateFlags.Active | UrlEntry2.StateFlags.Paused | UrlEntry2.StateFlags.Failed | UrlEntry2.StateFlags.Error | UrlEntry2.StateFlags.Completed);
            }
        }

        public ItemList PendingItems
        {
            get
            {
                return GetItems(UrlEntry2.StateFlags.Removed);
            }
        }

        private ItemList GetItems(UrlEntry2.StateFlags state)
        {
            ItemList result = new ItemList();
            lock (itemsLock)
            {
                foreach (UrlEntry2 item in items)
                {
                    if ((item.State & state) != 0) result.AddItem(item);
                }
            }

            return result;
        }

        /// <summary>ページ設定を返します。</summary>
        public NodeSettings FilterSettings
        {
            get
            {
                return settings;
            }
        }

        public ItemCache Store
        {
            get
            {
                return store;
            }
        }

        /// <summary>一時中止中かどうかを返します。</summary>
        public bool IsPaused
        {
            get
            {
                return paused;
            }
        }

        public bool IsStopping
        {
            get
            {
                return stopping;
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return refreshing;
            }
        }

        private NodeSettings settings;
        private ItemCache store;

        private ItemList items = new ItemList();

        private object itemsLock = new object();

        private object updateLock = new object();

        private bool pendingStart;
        private bool paused;
        private bool stopping;
        private bool updating;
        private bool refreshing;
        private System.DateTime lastConnected = DateTime.MinValue;

        public DownloadManager(NodeSettings settings)
        {
            stopping = false;
            this.settings = settings;
            pendingStart = false;
        }

        public void PauseAll()
        {
            if (!paused)
            {
                paused = true;

                lock (itemsLock)
                {
                    foreach (UrlEntry2 item in items)
                    {
                        if (item.State == UrlEntry2.StateFlags.Hold)
                        {
                            item.Suspend();
                        }
                    }
                }

                pendingStart = false;
            }
        }
        public void ResumeAll()
        {
            paused = false;

            lock (itemsLock)
            {
                foreach (UrlEntry2 item in items)
                {
                    switch (item.State)
                    {
                        case UrlEntry2.StateFlags.Active:
                            {
                                item.Resume();
                                break;
                            }

                        case UrlEntry2.StateFlags.Paused:
                        case UrlEntry2.StateFlags.Failed:
                            {
                                item.Stop();
                                break;
                            }
                    }
                }
            }

            {
                object force = false;
                updating = true;
                ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(RefreshStore), force);
            }
        }
        private void RefreshStore(object state)
        {
            bool force = (bool)state;
            store.Refresh(force);
            updating = false;
        }

        /// <summary>終了済み項目を削除します。</summary>
        public void RemoveCompleted()
        {
            List<UrlEntry2> removed = new List<UrlEntry2>();

            lock (itemsLock)
            {
                foreach (UrlEntry2 item in items)
                {
                    //削除対象
                    if (item.IsFinished)
                    {
                        removed.Add(item);
                        item.Entry.Selected = false;
                    }
                }
                items.RemoveItems(removed.ToArray());
            }

            OnCleared(EventArgs.Empty);
            refreshing = false;
        }

        /// <summary>URLを追加します。既存の完了項目は再要求します。</summary>
        /// <param name="urls">対象URL</param>
        public void AddUrls(string[] urls)
        {
            List<string> newUrls = new List<string>();

            ItemList existing = FailedItems;

            Uri uri;
            bool found;

            foreach (string url in urls)
            {
                try
                {
                    uri = new Uri(url);
                }
                catch (UriFormatException)
                {
                    continue;
                }

                found = false;
                foreach (UrlEntry2 item in existing)
                {
                    if (item.Label == uri.AbsoluteUri)
                    {
                        found = true;
                        if (item.State != UrlEntry2.StateFlags.Completed)
                        {
                            break;
                        }
                        item.Suspend();
                        break;
                    }
                }
                if (!found)
                {
                    newUrls.Add(url);
                }
            }

            AddNewUrls(newUrls.ToArray());
        }

        /// <summary>指定したURLの項目を削除します。</summary>
        /// <param name="urls">対象URL</param>
        public void RemoveUrls(string[] urls)
        {
            List<UrlEntry2> removed = new List<UrlEntry2>();

            lock (updateLock)
            {
                foreach (string url in urls)
                {
                    lock (itemsLock)
                    {
                        foreach (UrlEntry2 item in items)
                        {
                            if (item.Label == url && (item.State & UrlEntry2.StateFlags.Paused) == 0)
                            {
                                if ((item.State & UrlEntry2.StateFlags.Hold) == UrlEntry2.StateFlags.Hold || (item.State & UrlEntry2.StateFlags.Active) == UrlEntry2.StateFlags.Active)
                                {
                                    removed.Add(item);
                                    break;
                                }
                            }
                        }
                    }
                }
                foreach (UrlEntry2 item in removed)
                {
                    Detach(item);
                    lock (itemsLock)
                    {
                        items.Remove(item);
                    }
                }
            }

            if (removed.Count != 0)
            {
                OnItemsChanged(new ItemsEventArgs(removed.ToArray()));
            }
        }

        private void AddNewUrls(string[] urls)
        {
            List<UrlEntry2> added = new List<UrlEntry2>();

            UrlInfo info;
            QueueEntry entry;
            UrlEntry2 item;

            foreach (string url in urls)
            {
                try
                {
                    info = new UrlInfo(url);
                    store.GetOrAdd(info, out entry);
                    item = new UrlEntry2(entry, null, info, 0, 0, this);

                    Attach(item);

                    lock (itemsLock)
                    {
                        items.AddItem(item);
                    }
                    if (paused)
                    {
                        item.Suspend();
                    }
                    added.Add(item);
                }
                catch (UriFormatException)
                {
                }
            }

            OnItemsAdded(new ItemsEventArgs(added.ToArray()));
        }

        private void Attach(UrlEntry2 item)
        {
            item.ImageSaved += new UrlEntry2.ImageHandler(OnImageSaved);
            item.ItemsFound += new UrlEntry2.ItemsHandler(OnItemsFound);
            item.Checking += new UrlEntry2.CancelHandler(OnCheckItem);
            item.Finished += new System.EventHandler(OnItemFinished);
            item.ItemFound += new UrlEntry2.ItemHandler(OnItemFound);
        }

        private void Detach(UrlEntry2 item)
        {
            item.ImageSaved -= new UrlEntry2.ImageHandler(OnImageSaved);
            item.ItemsFound -= new UrlEntry2.ItemsHandler(OnItemsFound);
            item.Checking -= new UrlEntry2.CancelHandler(OnCheckItem);
            item.Finished -= new System.EventHandler(OnItemFinished);
            item.ItemFound -= new UrlEntry2.ItemHandler(OnItemFound);
        }

        private UrlEntry2 CreateChild(UrlEntry link, UrlEntry2 parent)
        {
            UrlInfo url;
            int length;

            if (link.IsExternal)
            {
                url = link.Url;
                length = parent.Length + 1;
            }
            else
            {
                url = parent.Item;
                length = parent.Length;
            }

            int depth;

            if (settings.FrameTagIsInSite)
            {
                if (link.Origin.IsEmbedded)
                {
                    length = parent.Length;
                    depth = parent.Depth;
                }
                else
                {
                    depth = parent.Depth + 1;
                }
            }
            else
            {
                depth = parent.Depth + 1;
            }

            //閾値内なら要求に追加
            if (settings.Accepts(length, depth) || settings.Accepts(link.Url))
            {
                QueueEntry entry;

                UrlEntry2 cached;
                UrlEntry2 created;

                if (store.GetOrAdd(link.Url, out entry))
                {
                    entry.AcquiredTime = DateTime.Now;

                    if (entry.Kind == 0)
                    {
                        if (settings.Accepts(entry.Source) && (settings.Accepts(entry.Length) || entry.Length == 0))
                        {
                            if (settings.AcceptsSize(entry.ImageSize))
                            {
                                cached = new UrlEntry2(entry, parent, url, length, depth, this);
                                lock (itemsLock)
                                {
                                    items.AddItem(cached);
                                }

                                if (paused)
                                {
                                    cached.Suspend();
                                }

                                Attach(cached);
                                cached.Weight = (float)link.Position / (float)(cached.Length + 1);

                                entry.Kind = QueueEntry.EntryKind.Tertiary;

                                return cached;
                            }
                        }
                    }
                }
                else
                {
                    created = new UrlEntry2(entry, parent, url, length, depth, this);

                    lock (itemsLock)
                    {
                        items.AddItem(created);
                    }

                    if (paused)
                    {
                        created.Suspend();
                    }

                    Attach(created);

                    if (settings.Accepts(created.Target))
                    {
                        created.Weight = (float)link.Position / (float)(created.Length + 1);
                    }
                    else
                    {
                        created.Weight = 1 / (float)(created.Length + 1);
                    }

                    return created;
                }
            }

            return null;
        }

        private void OnItemsFound(object sender, UrlEntry2.ItemsArgs e)
        {
            UrlEntry2 parent;
            List<UrlEntry2> added;
            lock (updateLock)
            {
                parent = (UrlEntry2)sender;
                added = new List<UrlEntry2>();
                foreach (UrlEntry link in e.Items)
                {
                    UrlEntry2 child = CreateChild(link, parent);
                    if (child != null)
                    {
                        added.Add(child);
                    }
                }
                OnItemsAdded(new ItemsEventArgs(added.ToArray()));
            }
        }

        private void OnCheckItem(object sender, UrlEntry2.CancelArgs e)
        {
            UrlEntry2 item = (UrlEntry2)sender;

            if (!item.Range.IsSuccess)
            {
                e.Cancel = true;
                return;
            }

            if (item.Headers.MediaSubType.ToLower() == "html")
            {
                return;
            }

            if (settings.Accepts(item.Target))
            {
                long length = item.Headers.ContentLength.GetValueOrDefault();

                if (item.Headers.ContentLength == 0 || settings.Accepts(length))
                {
                    return;
                }
            }

            e.Cancel = true;
        }

        private void OnItemFound(object sender, UrlEntry2.ItemArgs e)
        {
            UrlEntry2 child = CreateChild(new UrlEntry(e.Item, new LinkRule(string.Empty, string.Empty, true), ((UrlEntry2)sender).Item), (UrlEntry2)sender);

            if (child != null)
            {
                UrlEntry2[] added = new UrlEntry2[1];
                added[0] = child;
                OnItemsAdded(new ItemsEventArgs(added));
            }
        }


        /// <summary>ページ解析スレッド</summary>
        public static readonly Downloader.WorkerPool Parsers = new Downloader.WorkerPool();

        private int idleNotified;

        /// <summary>履歴を読み込み、サイトのURLを登録します。</summary>
        public void Initialize()
        {
            store = new ItemCache(settings);
            items.RefreshTarget = store;
            AddUrls(settings.SiteUrls);
        }

        /// <summary>URL一覧を初期化し、サイトのURLから登録し直します。</summary>
        public void InitializationUrlList()
        {
            UrlEntry2[] removed;
            lock (itemsLock)
            {
                removed = items.ToArray();
                items.RemoveItems(removed);
            }
            foreach (UrlEntry2 item in removed)
            {
                Detach(item);
                item.Stop();
            }
            OnItemsChanged(new ItemsEventArgs(removed));
            OnCleared(EventArgs.Empty);
            AddUrls(settings.SiteUrls);
        }

        /// <summary>接続を待つ項目のうち重みの最も大きいものを返します。</summary>
        public UrlEntry2 NextItem()
        {
            UrlEntry2 best = null;
            lock (itemsLock)
            {
                foreach (UrlEntry2 item in items)
                {
                    if (item.State == UrlEntry2.StateFlags.Active && (best == null || best.Weight < item.Weight))
                        best = item;
                }
            }
            return best;
        }

        /// <summary>サイトの接続数と次の接続までの時間が新しい接続を許すかどうかを返します。</summary>
        public bool CanConnect
        {
            get
            {
                QueueCounts counts = Counts;
                int connecting = counts.Paused + counts.Failed;
                if (settings.ConnectionCountLimiter && settings.MaxConnectionCount <= connecting)
                    return false;
                if (Core.AppContext.Settings.MaxConnectionsPerSite <= connecting)
                    return false;
                return lastConnected.AddSeconds(settings.NextConnectionTime) <= DateTime.Now;
            }
        }

        /// <summary>項目の接続を始めます。</summary>
        public void Connect(UrlEntry2 item)
        {
            lastConnected = DateTime.Now;
            Interlocked.Exchange(ref idleNotified, 0);
            item.Start();
        }

        /// <summary>画像の大きさをサイトの規則で調べます。</summary>
        private void OnImageSaved(object sender, UrlEntry2.ImageArgs e)
        {
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromStream(e.Stream))
                {
                    e.ThumbSize = image.Size;
                }
                e.Ready = settings.AcceptsSize(e.ThumbSize);
            }
            catch (ArgumentException)
            {
                e.Ready = false;
            }
            OnItemUpdated(new ItemEventArgs((UrlEntry2)sender));
        }

        /// <summary>項目の終了。残りがなくなったら完了音を鳴らします。</summary>
        private void OnItemFinished(object sender, EventArgs e)
        {
            OnItemUpdated(new ItemEventArgs((UrlEntry2)sender));
            if (paused && IsIdle && Interlocked.Exchange(ref idleNotified, 1) == 0)
            {
                OnStateChanged(EventArgs.Empty);
                if (settings.CompleteSound && !string.IsNullOrEmpty(settings.CompleteSoundFile))
                    new Audio.SoundPlayer(settings.CompleteSoundFile).Play(Audio.SoundPlayer.SoundFlags.Async);
            }
        }

        #region "update"

        /// <summary>項目追加イベントの引数を表します。</summary>
        public class ItemsEventArgs : System.EventArgs
        {
            public readonly UrlEntry2[] Items;

            public ItemsEventArgs(UrlEntry2[] items)
            {
                Items = items;
            }
        }

        /// <summary>項目更新イベントの引数を表します。</summary>
        public class ItemEventArgs : System.EventArgs
        {
            public readonly UrlEntry2 Item;
            public ItemEventArgs(UrlEntry2 item)
            {
                Item = item;
            }

        }


        #endregion

        /// <summary>ページのステータス数を格納します。</summary>
        public partial class QueueCounts
        {
            private int waiting = 0;
            private int active = 0;
            private int paused = 0;
            private int failed = 0;
            private int stopped = 0;
            private int removed = 0;
            private int completed = 0;
            private int errors = 0;

            public int Waiting
            {
                get { return waiting; }
            }
            public int Active
            {
                get { return active; }
            }
            public int Paused
            {
                get { return paused; }
            }
            public int Failed
            {
                get { return failed; }
            }
            public int Stopped
            {
                get { return stopped; }
            }
            public int Removed
            {
                get { return removed; }
            }
            public int Completed
            {
                get { return completed; }
            }
            public int Analyzing
            {
                get { return errors; }
            }

            public static QueueCounts Increment(QueueCounts counts, UrlEntry2.StateFlags state)
            {
                switch (state)
                {
                    case UrlEntry2.StateFlags.Hold: counts.waiting++; break;
                    case UrlEntry2.StateFlags.Active: counts.active++; break;
                    case UrlEntry2.StateFlags.Paused: counts.paused++; break;
                    case UrlEntry2.StateFlags.Failed: counts.failed++; break;
                    case UrlEntry2.StateFlags.Error: counts.errors++; break;
                    case UrlEntry2.StateFlags.Stopped: counts.stopped++; break;
                    case UrlEntry2.StateFlags.Removed: counts.removed++; counts.stopped++; break;
                    case UrlEntry2.StateFlags.Completed: counts.completed++; break;
                }
                return counts;
            }

            public static QueueCounts Decrement(QueueCounts counts, UrlEntry2.StateFlags state)
            {
                switch (state)
                {
                    case UrlEntry2.StateFlags.Hold:
                        counts.waiting--;
                        break;

                    case UrlEntry2.StateFlags.Active:
                        counts.active--;
                        break;

                    case UrlEntry2.StateFlags.Paused:
                        counts.paused--;
                        break;
                    case UrlEntry2.StateFlags.Failed:
                        counts.failed--;
                        break;
                    case UrlEntry2.StateFlags.Error:
                        counts.errors--;
                        break;

                    case UrlEntry2.StateFlags.Stopped:
                        counts.stopped--;
                        break;

                    case UrlEntry2.StateFlags.Removed:
                        counts.removed--;
                        counts.stopped--;
                        break;
                    case UrlEntry2.StateFlags.Completed:
                        counts.completed--;
                        break;

                }

                return counts;
            }
        }
    }
}
