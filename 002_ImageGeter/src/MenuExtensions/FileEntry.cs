using System.IO;

namespace MenuExtensions
{
    class FileEntry
    {
        public readonly string Title, Extension;
        readonly int position, size;
        readonly FileInfo file;
        public bool IsSelected;
        public readonly bool IsCompressed;
    }
}
