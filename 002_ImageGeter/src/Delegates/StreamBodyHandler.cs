using System.IO;

namespace Delegates
{
    delegate void StreamBodyHandler(Stream body);
}
