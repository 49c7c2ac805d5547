namespace Model
{
    class AppSettings
    {
        [Binding.Setting("TotalConnectionCount")]
        public int MaxConnections;
        [Binding.Setting("LoadLimiter", 1024)]
        public volatile int BandwidthLimit;
        [Binding.Setting("DisappeCountMax")]
        public int ReservedWatchDays;
        [Binding.Setting("DefaultBrowser")]
        public bool UseDefaultBrowser;
        [Binding.Setting("BrowserPath")]
        public string BrowserPath;
        [Binding.Setting("DefaultImageViewer")]
        public bool UseDefaultAltBrowser;
        [Binding.Setting("BrowserImageViewerPath")]
        public string AltBrowserPath;
        [Binding.Setting("ThumbnailPageCount")]
        public int InitialViewCapacity;
        [Binding.Setting("ThumbnailSize")]
        public int ThumbnailSize;
        [Binding.Setting("ToolBarTextVisible")]
        public bool ToolBarTextVisible;
        [Binding.Setting("ItemRefreashInterval")]
        public int RefreshInterval;
        [Binding.Setting("StatusRefreashInterval")]
        public int ProgressInterval;
        [Binding.Setting("PreviewMouseClickMenu")]
        public bool IsDoubleClickBinded;
        [Binding.Setting("SlideShowInterval")]
        public int SlideShowInterval;
        [Binding.Setting("CompleteSoundFile")]
        public string SoundFile;
        [Binding.Setting("ConnectionAutoBalanser")]
        public bool ConnectionAutoBalancer;
        [Binding.Setting("DeleteToGarbagebox", true)]
        public bool DeleteToGarbageBox;
        [Binding.Setting("DeleteWithoutSaveFolder", true)]
        public bool DeleteWithoutSaveFolder;
        [Binding.Setting("ShowListWithoutQueue", false)]
        public bool HideFinished;
        [Binding.Setting("DataPriorityOnCount", 200)]
        public int AnalyzeQueueLimit;
        [Binding.Setting("InTasktryEnable")]
        public bool InTaskTryEnable;
        [Binding.Setting("AutoSaveFileCount", 200)]
        public int AutoSaveFileCount;
        [Binding.Setting("GetFileSaveType")]
        public ExportKind GetFileSaveType;
        [Binding.Setting("MaxConnectionsPerSite", 256)]
        public int MaxConnectionsPerSite;
        Binding.SettingsBinder store;

        public event System.EventHandler Changed;

        void OnChanged(System.EventArgs e)
        {
            if (Changed != null)
                Changed.Invoke(this, e);
            return;
        }

        public AppSettings(Binding.SettingsBinder binder)
        {
            MaxConnections = 10;
            ReservedWatchDays = 5;
            UseDefaultBrowser = true;
            BrowserPath = string.Empty;
            UseDefaultAltBrowser = true;
            AltBrowserPath = string.Empty;
            this.InitialViewCapacity = 500;
            ThumbnailSize = 90;
            ToolBarTextVisible = true;
            RefreshInterval = 1000;
            ProgressInterval = 1000;
            IsDoubleClickBinded = true;
            SlideShowInterval = 3000;
            SoundFile = GetDefaultSoundFile();
            ConnectionAutoBalancer = false;
            DeleteToGarbageBox = true;
            DeleteWithoutSaveFolder = true;
            HideFinished = false;
            AnalyzeQueueLimit = 200;
            InTaskTryEnable = true;
            AutoSaveFileCount = 200;
            MaxConnectionsPerSite = 256;
            GetFileSaveType = ExportKind.Text;
            store = binder;
            Load();
            return;
        }

        public void Load()
        {
            store.LoadObject(this, "System");
            return;
        }

        public void Save()
        {
            store.SaveObject(this, "System");
            OnChanged(System.EventArgs.Empty);
            return;
        }

        string GetDefaultSoundFile()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("AppEvents\\Schemes\\Apps\\.Default\\MailBeep\\.Current", false);
            if (key == null)
                return null;
            string result = (string)key.GetValue("");
            key.Close();
            return result;
        }
    }
}
