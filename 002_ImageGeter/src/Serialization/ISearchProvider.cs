using System.Collections.Generic;
using Models;

namespace Serialization
{
    internal interface ISearchProvider
    {
        FileFinder Finder { get; }
        List<QueueEntry> ReadFile(string path);
        void WriteFile(bool writeEmpty, List<QueueEntry> entries, string path, bool merge);
    }
}
