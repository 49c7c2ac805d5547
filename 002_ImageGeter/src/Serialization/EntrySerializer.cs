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
        /// <param name="e">書き込むデータ</param>
        /// <param name="x">書き込み先</param>
        public void WriteEntry(QueueEntry e, System.IO.BinaryWriter x)
        {
            x.Write(e.Number);
            x.Write(e.Length);
            x.Write(e.ImageSize.Width);
            x.Write(e.ImageSize.Height);
            x.Write((int)e.Kind);
            x.Write(e.AcquiredTime.Ticks);
            x.Write(e.Source.FullUrl); // URL
            x.Write(
                e.SavedFile == null ? string.Empty : 
                    e.SavedFile.FullName
                ); // 保存先ファイル
        }

        /// <summary>
        /// 具データを読み込みます
        /// </summary>
        /// <param name="e">読み込み元</param>
        /// <returns>読み込んだデータ</returns>
        public QueueEntry ReadEntry(System.IO.BinaryReader e)
        {
            int number = e.ReadInt32();
            long fileSize = e.ReadInt64();
            System.Drawing.Size size = new
                System.Drawing.Size(e.ReadInt32(), e.ReadInt32());
            QueueEntry.EntryKind kind = (QueueEntry.EntryKind)e.ReadInt32();
            System.DateTime getTime = new DateTime(e.ReadInt64());
            UrlInfo url = new UrlInfo(e.ReadString());
            string path = e.ReadString();
            System.IO.FileInfo file = path.Length == 0 ? null : new FileInfo(path);
            
            QueueEntry entry = new QueueEntry( url, getTime, fileSize, size, kind, number, file);
            
            return entry;
        }

        public EntrySerializer()
        {
        }

    }
}
