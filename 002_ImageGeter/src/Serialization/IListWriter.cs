using System.Collections.Generic;
using Models;

namespace Serialization
{
    interface IListWriter
    {
        void Save(bool writeEmpty, List<QueueEntry> entries, string site);
        void SaveMerged(bool writeEmpty, List<QueueEntry> entries, string site);
        Dictionary<string, QueueEntry> ReadAll(string site);
        void Invalidate(string site);
    }
}
