/*
 * Holds one script's menu settings, read from the status section of its INI file. Contexts and
 * flags read as 0 when absent. SetRegistry writes them as a context menu entry named by the title,
 * under the current user's Internet Explorer MenuExt key.
 */
using System;
using Microsoft.Win32;

namespace ImageGeter.IeMenu
{
    /// <summary>
    /// スクリプトファイルの情報
    /// </summary>
    class FileData
    {
        readonly System.IO.FileInfo _File;
        public readonly string Title;
        readonly int _Contexts;
        readonly int _Flags;
        public readonly string Comment;
        public readonly bool Default;

        public bool InRegistry;

        public FileData(System.IO.FileInfo File)
        {
            _File = File;
            //ファイルを読み込んで
            PublicLibrary.Setting.SettingBase st = new PublicLibrary.Setting.Ini(File.FullName);
            st.Section = "status";

            Title = st.GetData<string>("title", string.Empty);
            _Contexts = st.GetData<int>("contexts", 0);
            _Flags = st.GetData<int>("flags", 0);
            Comment = st.GetData<string>("Comment", string.Empty);
            // Only text that bool.TryParse accepts as true turns this on; a missing or unreadable
            // entry gives false.
            Default = st.GetData<bool>("Default", false);
        }

        public void SetRegistry()
        {
            string regname = FileCollection.RegistryKey + Title;
            RegistryKey rs = Registry.CurrentUser.CreateSubKey(regname);
            // The key's default value holds the full path of the script file.
            rs.SetValue(string.Empty, _File.FullName);
            rs.SetValue("contexts", _Contexts);
            rs.SetValue("Flags", _Flags);
            //ここを書かないと消えません
            rs.SetValue("ApplicationName", "ImageGeter");
            rs.Close();
        }
    }
}
