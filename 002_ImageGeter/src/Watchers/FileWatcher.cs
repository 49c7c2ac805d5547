/*
 * Watches the command folder for *.igc files and reports them through Changed. The instance is
 * created once, by the nested holder's static initializer. A file created or renamed there, or
 * turning watching on, starts a full rescan. The rescan raises Changed once for every matching
 * file in the folder, not just for the file that triggered it.
 */
using System;
using System.IO;

namespace Watchers
{
    /// <summary>
    /// igcファイルを監視してイベントを通知するクラスです。
    /// </summary>
    class FileWatcher
    {
        /// <summary>
        /// 保存したことを通知するイベントです。
        /// </summary>
        public event FileChangedHandler Changed;

        /// <summary>
        /// 保存したことを通知するイベントを呼び出します。
        /// </summary>
        private void RaiseChanged(FileEventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        /// <summary>
        /// 唯一のインスタンスを取得する
        /// </summary>
        public static FileWatcher Instance
        {
            get { return SingletonHolder.Shared; }
        }

        /// <summary>
        /// イベントを有効にするかどうかを取得・設定します。
        /// </summary>
        public bool IsWatching
        {
            get { return watcher.EnableRaisingEvents; }
            set
            {
                // Setting the current value does nothing. Turning watching on also scans once, so
                // files added while it was off are reported.
                if (watcher.EnableRaisingEvents != value)
                {
                    watcher.EnableRaisingEvents = value;
                    if (watcher.EnableRaisingEvents)
                    {
                        ScanFiles();
                    }
                }
            }
        }

        /// <summary>
        /// 内部で使われているFileSystemWatcher
        /// </summary>
        private System.IO.FileSystemWatcher watcher;

        /// <summary>
        /// 唯一のインスタンスを生成します
        /// </summary>
        private FileWatcher()
        {
            watcher = new FileSystemWatcher(Core.AppPaths.CmdFolder.FullName, "*.igc");
            // Only file name changes are watched, so writing to an existing file raises nothing.
            watcher.NotifyFilter = NotifyFilters.FileName;
            watcher.Renamed += new RenamedEventHandler(OnRenamed);
            watcher.Created += new FileSystemEventHandler(OnCreated);
        }

        /// <summary>
        /// ファイルの名前が変更されたとき呼び出されます
        /// </summary>
        private void OnRenamed(object sender, RenamedEventArgs e)
        {
            // The path in the event is ignored; a full rescan reports every .igc file.
            ScanFiles();
        }

        /// <summary>
        /// ファイルが作成されたとき呼び出されます
        /// </summary>
        private void OnCreated(object sender, FileSystemEventArgs e)
        {
            ScanFiles();
        }

        /// <summary>
        /// 監視フォルダのファイルごとにイベントを呼び出します。
        /// </summary>
        private void ScanFiles()
        {
            // FileSystemWatcher raises its events on thread-pool threads, so the lock keeps scans
            // from interleaving; handlers run while the lock is held.
            lock (watcher)
            {
                // Each scan reports all matching files, so a handler may receive the same path
                // more than once.
                foreach (FileInfo file in Core.AppPaths.CmdFolder.GetFiles("*.igc"))
                {
                    RaiseChanged(new FileEventArgs(file.FullName));
                }
            }
        }

        /// <summary>
        /// Changedイベントを受け取るデリゲートです。
        /// </summary>
        public delegate void FileChangedHandler(object sender, FileEventArgs e);
        /// <summary>
        /// Carries the full path of one matching file.
        /// </summary>
        public class FileEventArgs : EventArgs
        {
            public readonly string FullPath;

            public FileEventArgs(string path)
            {
                FullPath = path;
            }
        }

        /// <summary>
        /// 唯一のインスタンスを保持します
        /// </summary>
        private class SingletonHolder
        {
            /// <summary>
            /// 唯一のインスタンス
            /// </summary>
            public static readonly FileWatcher Shared = new FileWatcher();
        }
    }
}
