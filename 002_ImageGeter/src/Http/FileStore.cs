using System.IO;
using Model;

namespace Http
{
    /// <summary>
    /// 受信した本体をファイルに書き込みます。既にファイルがある場合は保存方法に従います。
    /// </summary>
    class FileStore : DownloadTask
    {
        FileInfo file;
        readonly ScanMode mode;
        bool skipped;

        public FileStore(FileInfo file, ScanMode mode)
        {
            this.file = file;
            this.mode = mode;
        }

        /// <summary>
        /// 既存のファイルがあり、保存しなかった場合は true。
        /// </summary>
        public override bool IsCompleted { get { return skipped; } }
        public override FileInfo OutputFile { get { return file; } }
        public override long TotalSize { get { file.Refresh(); return file.Exists ? file.Length : 0L; } }

        static readonly object nameLock = new object();

        public override void Start()
        {
            // 同じ名前を同時に選ばないよう、名前を決めたらすぐにファイルを作って確保する
            lock (nameLock)
            {
                file.Refresh();
                if (file.Exists && mode == ScanMode.NoSave)
                {
                    skipped = true;
                    return;
                }
                if (file.Exists && mode == ScanMode.AddSequential)
                {
                    string name = Path.GetFileNameWithoutExtension(file.Name);
                    int number = 1;
                    while (File.Exists(Path.Combine(file.DirectoryName, name + "(" + number + ")" + file.Extension)))
                        number++;
                    file = new FileInfo(Path.Combine(file.DirectoryName, name + "(" + number + ")" + file.Extension));
                }
                file.Directory.Create();
                file.Create().Close();
            }
        }

        public override void Stop()
        {
            Stream stream = outputStream;
            if (stream != null)
                stream.Close();
        }

        protected override void OnBeginTransfer()
        {
            file.Directory.Create();
            outputStream = file.Create();
        }

        protected override void OnEndTransfer()
        {
            outputStream.Close();
            file.Refresh();
        }

        protected override void OnDownloading()
        {
        }
    }
}
