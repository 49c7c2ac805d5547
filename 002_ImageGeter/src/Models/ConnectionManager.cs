namespace Models
{
    partial class ConnectionManager
    {
        Queues.SynchronizedList<DownloadManager> active;
        System.Threading.Thread loopThread;
        int count;
        volatile bool stopped;
        ScheduleTimer scheduler;

        public bool IsStopped
        {
            get
            {
                return stopped;
            }
        }

        public ScheduleTimer Scheduler
        {
            get
            {
                return scheduler;
            }
        }

        public ConnectionManager()
        {
            active = new Queues.SynchronizedList<DownloadManager>(new System.Collections.Generic.List<DownloadManager>());
            scheduler = new ScheduleTimer(this);
            return;
        }

        public bool IsConnected(DownloadManager manager)
        {
            return active.Contains(manager);
        }

        void StopAll()
        {
            object syncRoot;
            System.Threading.Monitor.Enter(syncRoot = active.SyncRoot);
            try
            {
                foreach (DownloadManager manager in active)
                {
                    manager.ResumeAll();
                }
                active.Clear();
            }
            finally
            {
                System.Threading.Monitor.Exit(syncRoot);
            }
            return;
        }

        public void DisconnectAll(DownloadManager[] managers)
        {
            object syncRoot;
            foreach (DownloadManager manager in managers)
            {
                if (active.Contains(manager) == true)
                {
                    System.Threading.Monitor.Enter(syncRoot = active.SyncRoot);
                    try
                    {
                        active.Remove(manager);
                        manager.ResumeAll();
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(syncRoot);
                    }
                }
            }
            return;
        }

        public void Disconnect(DownloadManager manager)
        {
            DisconnectAll(new DownloadManager[] {manager});
            return;
        }

        public void ConnectAll(DownloadManager[] managers)
        {
            if (active.Count == 0)
                Throughput.SpeedMeter.Instance.ResetAverage();
            object syncRoot;
            System.Threading.Monitor.Enter(syncRoot = active.SyncRoot);
            try
            {
                foreach (DownloadManager manager in managers)
                {
                    if (active.Contains(manager) == false)
                    {
                        active.Add(manager);
                        manager.PauseAll();
                    }
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(syncRoot);
            }
            return;
        }

        public void Connect(DownloadManager manager)
        {
            ConnectAll(new DownloadManager[] {manager});
            return;
        }

        public void Stop()
        {
            stopped = true;
            if (loopThread.Join(5000) == false)
                loopThread.Abort();
            StopAll();
            return;
        }

        public void Start()
        {
            stopped = false;
            loopThread = new System.Threading.Thread(Core.ThreadStartHelper.WrapStart(ConnectionLoop));
            loopThread.Name = "NewConnection Loop";
            loopThread.Start();
            return;
        }
    }
}

namespace Models
{
    partial class ConnectionManager
    {
        /// <summary>
        /// 接続待ちの項目を重みの順に、接続数の上限まで接続させます。
        /// </summary>
        void ConnectionLoop()
        {
            while (!stopped)
            {
                if (!ConnectNext())
                    System.Threading.Thread.Sleep(50);
            }
        }

        bool ConnectNext()
        {
            Model.AppSettings settings = Core.AppContext.Settings;
            if (settings.MaxConnections <= UrlEntry2.ConnectionCount)
                return false;
            DownloadManager site = null;
            UrlEntry2 next = null;
            int analyzing = 0;
            lock (active.SyncRoot)
            {
                foreach (DownloadManager manager in active)
                {
                    analyzing += manager.Counts.Analyzing;
                    if (!manager.CanConnect)
                        continue;
                    UrlEntry2 item = manager.NextItem();
                    if (item != null && (next == null || next.Weight < item.Weight))
                    {
                        site = manager;
                        next = item;
                    }
                }
            }
            if (next == null || settings.AnalyzeQueueLimit <= analyzing)
                return false;
            site.Connect(next);
            return true;
        }
    }
}
