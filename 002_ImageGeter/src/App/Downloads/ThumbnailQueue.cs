/*
 * A thread-safe queue of thumbnail panels, with no members of its own.
 */
namespace App.Downloads
{
    class ThumbnailQueue : Queues.ThreadSafeQueue<ThumbnailPanel>
    {
    }
}
