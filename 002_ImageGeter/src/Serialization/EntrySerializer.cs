using System;
using System.IO;
using Models;
using Urls;

namespace Serialization
{
    class EntrySerializer
    {
        /// <summary>
        /// 具データを書き込みます
        /// </summary>
        /// <param name="entry">書き込むデータ</param>
        /// <param name="writer">書き込み先</param>
        public void WriteEntry(QueueEntry entry, System.IO.BinaryWriter writer)
        {
            writer.Write(entry.Attempts);
            writer.Write(entry.Length);
            writer.Write(entry.ImageSize.Width);
            writer.Write(entry.ImageSize.Height);
            writer.Write((int)entry.Kind);
            writer.Write(entry.AcquiredTime.Ticks);
            writer.Write(entry.Source.FullUrl); // URL
            writer.Write(
                entry.SavedFile == null ? string.Empty : 
                    entry.SavedFile.FullName
                ); // 保存先ファイル
        }

        /// <summary>
        /// 具データを読み込みます
        /// </summary>
        /// <param name="reader">読み込み元</param>
        /// <returns>読み込んだデータ</returns>
        public QueueEntry ReadEntry(System.IO.BinaryReader reader)
        {
            int attempts = reader.ReadInt32();
            long fileSize = reader.ReadInt64();
            System.Drawing.Size size = new
                System.Drawing.Size(reader.ReadInt32(), reader.ReadInt32());
            QueueEntry.EntryKind kind = (QueueEntry.EntryKind)reader.ReadInt32();
            System.DateTime getTime = new DateTime(reader.ReadInt64());
            UrlInfo url = new UrlInfo(reader.ReadString());
            string path = reader.ReadString();
            System.IO.FileInfo file = path.Length == 0 ? null : new FileInfo(path);
            
            return new QueueEntry( url, getTime, fileSize, size, kind, attempts, file);
        }

        public EntrySerializer()
        {
        }

    }
}
