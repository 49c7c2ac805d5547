using System.Collections.Generic;
using Models;

namespace Serialization
{
    internal interface ISearchProvider
    {
        FileFinder Category { get; }
        List<QueueEntry> Search(string text);
        void SearchInto(bool flag, List<QueueEntry> entries, string path, bool option);
    }
}
