using System.IO;

namespace MenuExtensions
{
    class FileEntry
    {
        public readonly string Title, Comment;
        readonly int contexts, flags;
        readonly FileInfo file;
        public bool IsSelected;
        public readonly bool IsDefault;

        /// <summary>スクリプトファイルの [status] を読む</summary>
        public FileEntry(FileInfo file)
        {
            this.file = file;
            Settings3.IniFile ini = new Settings3.IniFile(file.FullName);
            ini.Prefix = "status";
            Title = ini.readData<string>("title", string.Empty);
            contexts = ini.readData<int>("contexts", 0);
            flags = ini.readData<int>("flags", 0);
            Comment = ini.readData<string>("Comment", string.Empty);
            IsDefault = ini.readData<bool>("Default", false);
        }

        /// <summary>IEのメニューに登録する</summary>
        public void Register()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(MenuExtensionStore.RegistryPath + Title);
            key.SetValue(string.Empty, file.FullName);
            key.SetValue("contexts", contexts);
            key.SetValue("Flags", flags);
            //ここを書かないと消えません
            key.SetValue("ApplicationName", "ImageGeter");
            key.Close();
        }
    }
}
