/*
 * Base for presenters of queued notifications of type T: subclasses read pending items from Queue,
 * which is set only through the explicit INotificationPresenter<T>.SetQueue, and by default a
 * priority-specific Clear clears everything.
 */
using UnityEngine;

namespace TalviNex
{
    public abstract class NotificationPresenter<T> : MonoBehaviour, INotificationPresenter<T>, INotificationObserver
    {
        public abstract void Tick(float deltaTime);
        public abstract void Clear();
        public abstract void OnPull(Priority priority);
        public abstract void OnSubmit(Priority priority);

        protected INotificationQueue<T> Queue { get; private set; }

        void INotificationPresenter<T>.SetQueue(INotificationQueue<T> queue)
        {
            Queue = queue;
        }

        public virtual void Clear(Priority priority)
        {
            Clear();
        }
    }
}
