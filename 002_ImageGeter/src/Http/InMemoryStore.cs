using System;
using System.IO;

namespace Http
{
    class InMemoryStore : DownloadTask
    {
        public override bool IsCompleted { get { return false; } }
        public override FileInfo OutputFile { get { throw new Exception(); } }

        public override void Start() { }
        public override void Close() { }

        protected override void OnBeginTransfer() { ckx = new MemoryStream(); }
    }
}
