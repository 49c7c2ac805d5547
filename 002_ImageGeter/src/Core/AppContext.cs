namespace Core
{
    class AppContext
    {
        public static readonly Model.AppSettings Settings;
        public static readonly Filtering2.HttpSettings Connections;
        public static readonly Binding.SettingsBinder AppSettingsStore;
        public static readonly Binding.SettingsBinder WindowStore;
        public static readonly System.DateTime IniWriteTime;

        static AppContext()
        {
            string path = System.IO.Path.Combine(AppPaths.AppDataFolder.FullName, System.Windows.Forms.Application.ProductName + ".ini");
            IniWriteTime = GetWriteTime(path);
            AppSettingsStore = new Settings3.IniFile(path);
            path = System.IO.Path.Combine(AppPaths.AppDataFolder.FullName, "window.ini");
            WindowStore = new Settings3.IniFile(path);
            WindowStore.AddHandlers<Settings3.WindowLayout>();
            WindowStore.AddHandlers<Settings3.DownloadSettingsSection>();
            Settings = new Model.AppSettings(AppSettingsStore);
            Connections = new Filtering2.HttpSettings(AppSettingsStore);
            return;
        }

        static System.DateTime GetWriteTime(string path)
        {
            if (System.IO.File.Exists(path) == false)
                return System.DateTime.Now;
            return System.IO.File.GetLastWriteTime(path);
        }

        public static void SaveAll()
        {
            Settings.Save();
            Connections.Save();
            return;
        }
    }
}
