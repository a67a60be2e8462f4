/*
 * Keeps one channel per priority level and hands out messages highest priority first. Producers
 * call Submit, which enqueues into the matching channel and then notifies every registered
 * observer. Consumers call Pull, which dequeues from the highest non-empty channel and notifies
 * observers with the priority it came from. Channels must be registered with SetChannel before
 * submitting, because a message for a priority with no channel is dropped.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalviNex
{
    public class NotificationQueue<T> : INotificationQueue<T>
    {
        #region Inner Classes

        /// <summary>
        /// Returns -1 when x is larger, so the sorted list keeps keys from highest to lowest and
        /// enumerates 4 (Urgent) before 0 (Minimum).
        /// </summary>
        private class AscendingComparer : IComparer<int>
        {
            public int Compare(int x, int y)
            {
                if (x > y)
                {
                    return -1;
                }

                if (y > x)
                {
                    return 1;
                }

                return 0;
            }
        }

        #endregion // Inner Classes

        /// <summary>
        /// Maps a priority value to its channel; enumeration order comes from the comparer above,
        /// so every loop here visits higher priorities first.
        /// </summary>
        private SortedList<int, INotificationChannel<T>> _channels =
            new(new AscendingComparer());

        private List<INotificationObserver> _observers;

        /// <summary>
        /// Sums the queued messages of all channels each time it is read.
        /// </summary>
        public int Count => _channels.Sum(GetChannelCountFromPair);

        public NotificationQueue()
        {
            _observers = new List<INotificationObserver>();
        }

        internal virtual void OnUpdate(float deltaTime)
        {
        }

        public void SetChannel(Priority priority, INotificationChannel<T> channel)
        {
            SetChannel((int)priority, channel);
        }

        /// <summary>
        /// Replaces any channel already set for this priority; messages left in the replaced
        /// channel can no longer be pulled or drained through this queue.
        /// </summary>
        internal void SetChannel(int priority, INotificationChannel<T> channel)
        {
            if (_channels.ContainsKey(priority))
            {
                _channels[priority] = channel;
            }
            else
            {
                _channels.Add(priority, channel);
            }
        }

        public void AddObserver(INotificationObserver observer)
        {
            // Skips an observer that is already registered, so each observer is notified once per
            // event.
            if (!_observers.Contains(observer))
            {
                _observers.Add(observer);
            }
        }

        public void RemoveObserver(INotificationObserver observer)
        {
            if (_observers.Contains(observer))
            {
                _observers.Remove(observer);
            }
        }

        public bool HasAny() => Count > 0;

        public void Submit(Priority priority, T message)
        {
            if (Submit((int)priority, message))
            {
                foreach (var observer in _observers)
                {
                    observer.OnSubmit(priority);
                }
            }
        }

        private bool Submit(int priority, T message)
        {
            // Returns false when no channel exists for the priority, so the message is discarded
            // and the public overload sends no OnSubmit.
            if (!_channels.ContainsKey(priority))
            {
                return false;
            }

            _channels[priority].Enqueue(message);
            return true;
        }

        /// <summary>
        /// Tries channels from highest to lowest priority and returns the first non-default
        /// message, notifying observers with that channel's priority; returns default when every
        /// channel is empty. A dequeued value equal to default counts as empty, so it is consumed
        /// and the search moves on.
        /// </summary>
        public T Pull()
        {
            foreach (var kvp in _channels)
            {
                var result = Pull(kvp.Key);
                if (!EqualityComparer<T>.Default.Equals(result, default))
                {
                    foreach (var observer in _observers)
                    {
                        observer.OnPull((Priority)kvp.Key);
                    }
                    return result;
                }
            }

            return default;
        }

        public T Pull(Priority priority)
        {
            var result = Pull((int)priority);
            // Observers are notified only when a non-default message was taken from this
            // priority's channel.
            if (EqualityComparer<T>.Default.Equals(result, default))
            {
                return default;
            }
            else
            {
                foreach (var observer in _observers)
                {
                    observer.OnPull(priority);
                }
                return result;
            }
        }

        private T Pull(int priority)
        {
            // Checking Count first makes an empty or missing channel yield default instead of
            // calling Dequeue.
            if (_channels.ContainsKey(priority) && _channels[priority].Count > 0)
            {
                return _channels[priority].Dequeue();
            }

            return default;
        }

        /// <summary>
        /// Empties every registered channel without notifying observers.
        /// </summary>
        public void Drain()
        {
            foreach (var kvp in _channels)
            {
                Drain(kvp.Key);
            }
        }

        public void Drain(Priority priority)
        {
            Drain((int)priority);
        }

        private void Drain(int priority)
        {
            if (_channels.ContainsKey(priority))
            {
                _channels[priority].Drain();
            }
        }

        private int GetChannelCountFromPair(KeyValuePair<int, INotificationChannel<T>> pair)
        {
            return pair.Value.Count;
        }
    }
}
