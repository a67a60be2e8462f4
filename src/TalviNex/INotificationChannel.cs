/*
 * Queue-like message store for one priority level, with peek and drain.
 */
namespace TalviNex
{
    public interface INotificationChannel<T>
    {
        int Count { get; }
        void Enqueue(T data);
        T Dequeue();
        T Peek();
        void Drain();
    }
}
