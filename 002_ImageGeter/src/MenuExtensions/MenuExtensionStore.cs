using System.Collections.Generic;
using OSN = Microsoft.Win32.RegistryKey;
using Reg = Microsoft.Win32.Registry;
using sio = System.IO;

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

        public MenuExtensionStore(sio.DirectoryInfo folder)
        {
            //ファイルの数だけ作る
            foreach (sio.FileInfo item in folder.GetFiles())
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
            OSN KeyMenu = Reg.CurrentUser.OpenSubKey(RegistryPath);

            if (KeyMenu == null)
            {
                return;
            }
            //それぞれのキーを順番に見ていく
            OSN IeKey;
            object Key;
            foreach (string item in KeyMenu.GetSubKeyNames())
            {
                IeKey = KeyMenu.OpenSubKey(item);

                Key = IeKey.GetValue("ApplicationName");
                IeKey.Close();

                if (Key != null)
                {
                    if ((string)Key == "ImageGeter")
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
            OSN KeyMenu = Reg.CurrentUser.OpenSubKey(RegistryPath, true);

            if (KeyMenu == null)
            {
                return;
            }
            //それぞれのキーを順番に見ていく
            OSN IeKey;
            object Key;
            foreach (string item in KeyMenu.GetSubKeyNames())
            {
                IeKey = KeyMenu.OpenSubKey(item);

                Key = IeKey.GetValue("ApplicationName");
                IeKey.Close();

                if (Key != null)
                {
                    if ((string)Key == "ImageGeter")
                    {
                        KeyMenu.DeleteSubKey(item, false);
                    }
                }
            }
            KeyMenu.Close();
        }
    }
}
