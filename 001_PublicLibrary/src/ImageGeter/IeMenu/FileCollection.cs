/*
 * Builds the list of script descriptions from every file in a folder that declares a title, then
 * reads the Internet Explorer context menu key under the current user and flags which of those
 * scripts ImageGeter has already registered. ClearMenu uses the same key but needs no instance. It
 * deletes only subkeys whose ApplicationName value is ImageGeter, so entries written by other
 * programs stay.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace ImageGeter.IeMenu
{
    /// <summary>
    /// スクリプトファイル一覧のクラス
    /// </summary>
    class FileCollection
    {
        public const string RegistryKey = @"Software\Microsoft\Internet Explorer\MenuExt\";
        List<FileData> _Datas = new List<FileData>();
        /// <summary>
        /// スクリプトを検索して登録
        /// </summary>
        /// <param name="ScriptFolder"></param>
        public FileCollection(System.IO.DirectoryInfo ScriptFolder)
        {
            //ファイルを収集
            foreach (System.IO.FileInfo f in ScriptFolder.GetFiles())
            {
                FileData fd = new FileData(f);
                // Files with no title in their status section read back an empty title and are
                // left out, and that includes files that are not INI files at all.
                if (fd.Title.Length != 0)
                {
                    _Datas.Add(fd);
                }
            }
            // Runs after collecting, so matching registry subkeys can be marked on the entries
            // just gathered.
            GetRegistry();
        }
        //レジストリから情報を取得
        private void GetRegistry()
        {
            //レジストリへ登録位置の確認
            RegistryKey rs = Registry.CurrentUser.OpenSubKey(RegistryKey);
            if (rs == null)
            {
                return;
            }
            //レジストリのimageGeterを取得
            foreach (string f in rs.GetSubKeyNames())
            {
                RegistryKey r = rs.OpenSubKey(f);
                object o = r.GetValue("ApplicationName");
                r.Close();
                if (o != null && ((string)o) == "ImageGeter")
                {
                    foreach (FileData fd in _Datas)
                    {
                        // Names are compared ignoring case, and every entry with a matching title
                        // is marked, so two files that share a title are both flagged.
                        if (string.Equals(f, fd.Title, System.StringComparison.OrdinalIgnoreCase))
                        {
                            fd.InRegistry = true;
                        }
                    }
                }
            }
            rs.Close();
        }
        /// <summary>
        /// Internet Explorerの右クリックメニューにあるImageGeterを消去
        /// </summary>
        public static void ClearMenu()
        {
            RegistryKey rs = Registry.CurrentUser.OpenSubKey(RegistryKey,true);
            if (rs == null)
            {
                return;
            }
            foreach (string f in rs.GetSubKeyNames())
            {
                RegistryKey r = rs.OpenSubKey(f);
                object o = r.GetValue("ApplicationName");
                r.Close();
                if (o != null && ((string)o) == "ImageGeter")
                {
                    // The names were copied into an array before the loop, so removing a subkey
                    // here does not disturb the enumeration.
                    rs.DeleteSubKey(f, false);
                }
            }
            rs.Close();
        }
        public FileData[] Datas
        {
            // Each call returns a new array, but the FileData objects in it are the ones the
            // collection holds.
            get { return _Datas.ToArray(); }
        }
    }
}
