using System.Collections.Generic;
using System.IO;
using System.Text;
using Models;

namespace Serialization
{
    /// <summary>
    /// 取得履歴の保存形式ごとの書き込み先を作ります。
    /// </summary>
    static class FileTypeRegistry
    {
        public const string HistoryFileName = "GetFileList";

        public static IListWriter CreateWriter(Model.ExportKind kind)
        {
            if (kind == Model.ExportKind.Text)
                return new SyncFileCache(new TextHistoryFiles(new RecordSerializer()));
            return new SyncFileCache(new BinaryHistoryFiles(new EntrySerializer()));
        }
    }

    /// <summary>
    /// サイトフォルダの履歴ファイルを読み書きします。
    /// </summary>
    abstract class HistoryFiles : ISearchProvider
    {
        readonly FileFinder finder;

        protected HistoryFiles(string ext)
        {
            finder = new FileFinder(FileTypeRegistry.HistoryFileName, ext);
        }

        public FileFinder Finder
        {
            get { return finder; }
        }

        public abstract List<QueueEntry> ReadFile(string path);

        protected abstract void Write(string path, List<QueueEntry> entries);

        /// <summary>
        /// 項目を新しいファイルに書きます。merge(直接保存)なら他のファイルを消してひとつにまとめます。writeEmpty なら空でも書きます。
        /// </summary>
        public void WriteFile(bool writeEmpty, List<QueueEntry> entries, string path, bool merge)
        {
            if (entries.Count == 0 && !writeEmpty && !merge)
                return;
            Directory.CreateDirectory(path);
            string file = finder.CreateUniquePath(path);
            Write(file, entries);
            if (merge)
                finder.ArchiveFile(file, path);
        }
    }

    class TextHistoryFiles : HistoryFiles
    {
        readonly ILinkConverter converter;

        public TextHistoryFiles(ILinkConverter converter) : base(".txt")
        {
            this.converter = converter;
        }

        public override List<QueueEntry> ReadFile(string path)
        {
            List<QueueEntry> result = new List<QueueEntry>();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                QueueEntry e = converter.FromText(line);
                if (e != null)
                    result.Add(e);
            }
            return result;
        }

        protected override void Write(string path, List<QueueEntry> entries)
        {
            File.WriteAllLines(path, entries.ConvertAll(converter.ToText), Encoding.UTF8);
        }
    }

    class BinaryHistoryFiles : HistoryFiles
    {
        readonly EntrySerializer serializer;

        public BinaryHistoryFiles(EntrySerializer serializer) : base(".dat")
        {
            this.serializer = serializer;
        }

        public override List<QueueEntry> ReadFile(string path)
        {
            List<QueueEntry> result = new List<QueueEntry>();
            using (BinaryReader r = new BinaryReader(File.OpenRead(path), Encoding.UTF8))
            {
                for (int n = r.ReadInt32(); 0 < n; n--)
                    result.Add(serializer.ReadEntry(r));
            }
            return result;
        }

        protected override void Write(string path, List<QueueEntry> entries)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path), Encoding.UTF8))
            {
                w.Write(entries.Count);
                foreach (QueueEntry e in entries)
                    serializer.WriteEntry(e, w);
            }
        }
    }
}
