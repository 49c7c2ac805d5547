using System.Collections.Generic;
using Models;

namespace Serialization
{
    interface IListWriter
    {
        void Save(bool flag, List<QueueEntry> entries, string path);
        void Load(bool flag, List<QueueEntry> entries, string path);
        Dictionary<string, QueueEntry> ReadAll(string raw);
        void Invalidate(string raw);
    }
}
