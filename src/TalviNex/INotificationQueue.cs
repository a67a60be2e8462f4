/*
 * Read side of a priority queue: check, pull and drain, optionally per priority.
 */
namespace TalviNex
{
    public interface INotificationQueue<out T>
    {
        bool HasAny();
        T Pull();
        T Pull(Priority priority);
        void Drain();
        void Drain(Priority priority);
    }
}
