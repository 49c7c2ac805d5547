using System.Collections.Generic;
using Microsoft.Win32;
using Reg = Microsoft.Win32.Registry;
using System.IO;

namespace MenuExtensions
{
    /// <summary>IEのツールメニューに登録する</summary>
    internal class MenuExtensionStore
    {
        /// <summary>IEの登録場所</summary>
        public const string RegistryPath = @"Software\Microsoft\Internet Explorer\MenuExt\";

        public FileEntry[] Entries
        {
            get { return entries.ToArray(); }
        }
        private List<FileEntry> entries = new List<FileEntry>();

        public MenuExtensionStore(DirectoryInfo folder)
        {
            //ファイルの数だけ作る
            foreach (FileInfo item in folder.GetFiles())
            {
                FileEntry entry = new FileEntry(item);

                if (entry.Title.Length != 0)
                {
                    entries.Add(entry);
                }

            }

            //メニューに登録状態ならチェックをONにする

            MarkRegisteredEntries();
        }

        /// <summary>メニューに登録されているものにチェックを入れる</summary>
        private void MarkRegisteredEntries()
        {
            //登録してあるキー
            RegistryKey KeyMenu = Reg.CurrentUser.OpenSubKey(RegistryPath);

            if (KeyMenu == null)
            {
                return;
            }
            //それぞれのキーを順番に見ていく
            RegistryKey IeKey;
            object appName;
            foreach (string item in KeyMenu.GetSubKeyNames())
            {
                IeKey = KeyMenu.OpenSubKey(item);

                appName = IeKey.GetValue("ApplicationName");
                IeKey.Close();

                if (appName != null)
                {
                    if ((string)appName == "ImageGeter")
                    {
                        foreach (FileEntry entry in entries)
                        {
                            if (string.Equals(item, entry.Title, System.StringComparison.OrdinalIgnoreCase))
                            {
                                entry.IsSelected = true;
                            }
                        }
                    }
                }
            }
            KeyMenu.Close();
        }

        /// <summary>登録を全部削除する</summary>
        public static void RemoveImageGeterEntries()
        {
            //登録してあるキー
            RegistryKey KeyMenu = Reg.CurrentUser.OpenSubKey(RegistryPath, true);

            if (KeyMenu == null)
            {
                return;
            }
            //それぞれのキーを順番に見ていく
            RegistryKey IeKey;
            object appName;
            foreach (string item in KeyMenu.GetSubKeyNames())
            {
                IeKey = KeyMenu.OpenSubKey(item);

                appName = IeKey.GetValue("ApplicationName");
                IeKey.Close();

                if (appName != null)
                {
                    if ((string)appName == "ImageGeter")
                    {
                        KeyMenu.DeleteSubKey(item, false);
                    }
                }
            }
            KeyMenu.Close();
        }
    }
}
