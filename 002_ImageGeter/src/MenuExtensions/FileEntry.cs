using System.IO;

namespace MenuExtensions
{
    class FileEntry
    {
        public readonly string Title, Extension;
        readonly int position, size;
        readonly FileInfo file;
        public bool IsSelected;
        public readonly bool IsCompressed;

        /// <summary>スクリプトファイルの [status] を読む</summary>
        public FileEntry(FileInfo file)
        {
            this.file = file;
            Settings3.IniFile ini = new Settings3.IniFile(file.FullName);
            ini.Prefix = "status";
            Title = ini.readData<string>("title", string.Empty);
            position = ini.readData<int>("contexts", 0);
            size = ini.readData<int>("flags", 0);
            Extension = ini.readData<string>("Comment", string.Empty);
            IsCompressed = ini.readData<bool>("Default", false);
        }

        /// <summary>IEのメニューに登録する</summary>
        public void Register()
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(MenuExtensionStore.RegistryPath + Title);
            key.SetValue(string.Empty, file.FullName);
            key.SetValue("contexts", position);
            key.SetValue("Flags", size);
            //ここを書かないと消えません
            key.SetValue("ApplicationName", "ImageGeter");
            key.Close();
        }
    }
}
