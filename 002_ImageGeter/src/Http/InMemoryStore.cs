using System;
using System.IO;

namespace Http
{
    class InMemoryStore : DownloadTask
    {
        public override bool IsCompleted { get { return false; } }
        public override FileInfo OutputFile { get { throw new Exception(); } }
        public override long TotalSize { get { return outputStream == null ? 0L : outputStream.Length; } }
        public MemoryStream Stream { get { return (MemoryStream)outputStream; } }

        public override void Start() { }
        public override void Stop() { }

        protected override void OnBeginTransfer() { outputStream = new MemoryStream(); }
        protected override void OnEndTransfer() { outputStream.Position = 0; }
        protected override void OnDownloading() { }
    }
}
