namespace App.Settings2
{
    class SettingsMenuItem : System.Windows.Forms.ToolStripMenuItem, MenuIcons.IMenuBuilder
    {
        IconMenuItem settingsItem;

        [System.ComponentModel.Browsable(false)]
        public System.Windows.Forms.ToolStripItem[] ChildItems
        {
            get
            {
                System.Windows.Forms.ToolStripItem[] items = new System.Windows.Forms.ToolStripItem[] {((MenuIcons.ButtonMenuItem)settingsItem).ToolItem};
                return items;
            }
        }

        public event System.EventHandler Selected;

        void OnSelected(System.EventArgs e)
        {
            if (Selected != null)
                Selected.Invoke(this, e);
            return;
        }

        public SettingsMenuItem()
        {
            InitializeItems();
            return;
        }

        void InitializeItems()
        {
            settingsItem = new IconMenuItem("設定(&S)", Icons2.IconCatalog.MenuIcon.Settings);
            settingsItem.Click += OnSettingsClick;
            System.Windows.Forms.ToolStripItemCollection items = this.DropDownItems;
            items.AddRange(new System.Windows.Forms.ToolStripItem[] {settingsItem});
            return;
        }

        void OnSettingsClick(object sender, System.EventArgs e)
        {
            OnSelected(System.EventArgs.Empty);
            return;
        }
    }
}

namespace Models
{
    partial class ScheduleTimer
    {
        class ScheduleEntry : System.IComparable<ScheduleEntry>
        {
            public readonly DownloadManager Connection;
            public readonly System.DateTime Time;
            public readonly bool isRepeating;

            public ScheduleEntry(DownloadManager connection, System.TimeSpan timeOfDay)
            {
                Connection = connection;
                Time = System.DateTime.Today + timeOfDay;
                if (Time < System.DateTime.Now)
                    Time = Time.AddDays(1);
                isRepeating = true;
                return;
            }

            public ScheduleEntry(DownloadManager connection, System.DateTime time)
            {
                Connection = connection;
                Time = time;
                isRepeating = true;
                return;
            }

            public ScheduleEntry(DownloadManager connection)
            {
                Connection = connection;
                Time = System.DateTime.Now;
                isRepeating = false;
                return;
            }

            public int CompareTo(ScheduleEntry other)
            {
                return Time.CompareTo(other.Time);
            }
        }

        System.Collections.Generic.List<ScheduleEntry> entries;
        System.Timers.Timer timer;
        ConnectionManager manager;
        public ScheduleTimer(ConnectionManager owner)
        {
            manager = owner;
            entries = new System.Collections.Generic.List<ScheduleEntry>();
            timer = new System.Timers.Timer();
            timer.Elapsed += OnTimerElapsed;
            return;
        }

        public void Schedule(DownloadManager connection, System.TimeSpan[] times, bool now)
        {
            ScheduleEntry entry;
            for (int index = entries.Count - 1; 0 <= index; index--)
            {
                entry = entries[index];
                if (entry.Connection == connection)
                    entries.RemoveAt(index);
            }
            if (now == true)
                entries.Add(new ScheduleEntry(connection));
            foreach (System.TimeSpan time in times)
            {
                entries.Add(new ScheduleEntry(connection, time));
            }
            entries.Sort();
            UpdateTimer();
            return;
        }

        void UpdateTimer()
        {
            timer.Enabled = false;
            if (entries.Count == 0)
                return;
            ScheduleEntry next = entries[0];
            System.TimeSpan[] steps = {new System.TimeSpan(4, 0, 0), new System.TimeSpan(1, 0, 0), new System.TimeSpan(0, 10, 0), new System.TimeSpan(0, 2, 0), new System.TimeSpan(0, 0, 30), new System.TimeSpan(0, 0, 10), new System.TimeSpan(0, 0, 2)};
            timer.Interval = 1000;
            foreach (System.TimeSpan step in steps)
            {
                if (System.DateTime.Now + step < next.Time)
                {
                    timer.Interval = step.TotalMilliseconds / 2;
                    break;
                }
            }
            timer.Enabled = true;
            return;
        }
    }
}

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
            foreach (QueueEntry entry in items.Values)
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
                            byPath.Add(entry.SavedFile.FullName.ToLower(), entry);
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
                    if (entry.Kind == QueueEntry.EntryKind.Completed)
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
