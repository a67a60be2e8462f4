/*
 * Observer bound to a queue through SetQueue, advanced by Tick, clearable per priority.
 */
namespace TalviNex
{
    public interface INotificationPresenter<T> : INotificationObserver
    {
        void SetQueue(INotificationQueue<T> queue);
        void Tick(float deltaTime);
        void Clear();
        void Clear(Priority priority);
    }
}
