using Models;

namespace Serialization
{
    interface ILinkConverter
    {
        string ToText(QueueEntry entry);
        QueueEntry FromText(string text);
    }
}
