/*
 * Allows one running copy by holding two things at once: a named mutex and a lock on the first
 * byte of a lock file in the app data folder. Only when both succeed are they kept in the static
 * fields and IsFirstInstance set to true; any failure gives back what was taken.
 */
using System.IO;
using System.Threading;

namespace App
{
    /// <summary>
    /// 二つ目の起動を断る。名前付きMutexに加え、Monoでは他のプロセスから見えないためロックファイルも持つ
    /// </summary>
    public class SingleInstanceGuard
    {
        private static Mutex mutex = null;
        private static FileStream lockFile = null;

        /// <summary>
        /// 最初に起動したものかどうか
        /// </summary>
        public readonly bool IsFirstInstance;

        public SingleInstanceGuard()
        {
            bool created;
            Mutex m = new Mutex(true, "ImageGeter.SingleInstance", out created);
            // Another process owns the mutex, so only this handle is closed.
            if (!created)
            {
                m.Close();
                return;
            }
            FileStream file = new FileStream(Path.Combine(Core.AppPaths.AppDataFolder.FullName, "ImageGeter.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
            try
            {
                // Throws IOException when another process already holds the byte.
                file.Lock(0, 1);
            }
            catch (IOException)
            {
                file.Close();
                // The mutex was taken as owner at creation, so it is released before closing,
                // letting a later start take it.
                m.ReleaseMutex();
                m.Close();
                return;
            }
            mutex = m;
            lockFile = file;
            IsFirstInstance = true;
        }

        /// <summary>
        /// 終了するとき次の起動を許す
        /// </summary>
        public void Release()
        {
            // A second copy holds nothing to give back.
            if (!IsFirstInstance) return;
            lockFile.Close();
            // ReleaseMutex must run on the thread that built the guard, since that thread owns the
            // mutex.
            mutex.ReleaseMutex();
            mutex.Close();
        }
    }
}
