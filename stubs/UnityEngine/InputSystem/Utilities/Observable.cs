// Stand-in for UnityEngine.InputSystem.Utilities.Observable (Input System): Call/CallOnce/Where/Select over IObservable<T>, and the observable list the input stand-in feeds.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    public static class Observable
    {
        private sealed class Observer<T> : IObserver<T>
        {
            public Action<T> OnNextAction;
            public void OnNext(T value) => OnNextAction?.Invoke(value);
            public void OnCompleted() { }
            public void OnError(Exception error) => Debug.LogException(error);
        }

        private sealed class Filtered<TSource, TResult> : IObservable<TResult>
        {
            public IObservable<TSource> Source;
            public Func<TSource, (bool, TResult)> Map;
            public IDisposable Subscribe(IObserver<TResult> observer) =>
                Source.Subscribe(new Observer<TSource> { OnNextAction = v => { var (ok, r) = Map(v); if (ok) observer.OnNext(r); } });
        }

        public static IObservable<TValue> Where<TValue>(this IObservable<TValue> source, Func<TValue, bool> predicate) =>
            new Filtered<TValue, TValue> { Source = source, Map = v => (predicate(v), v) };

        public static IObservable<TResult> Select<TSource, TResult>(this IObservable<TSource> source, Func<TSource, TResult> filter) =>
            new Filtered<TSource, TResult> { Source = source, Map = v => (true, filter(v)) };

        public static IObservable<TValue> Take<TValue>(this IObservable<TValue> source, int count)
        {
            var seen = 0;
            return new Filtered<TValue, TValue> { Source = source, Map = v => (seen++ < count, v) };
        }

        public static IDisposable Call<TValue>(this IObservable<TValue> source, Action<TValue> action) =>
            source.Subscribe(new Observer<TValue> { OnNextAction = action });

        public static IDisposable CallOnce<TValue>(this IObservable<TValue> source, Action<TValue> action)
        {
            IDisposable subscription = null;
            var done = false;
            subscription = source.Subscribe(new Observer<TValue>
            {
                OnNextAction = v =>
                {
                    if (done) return;
                    done = true;
                    subscription?.Dispose();
                    action(v);
                }
            });
            return subscription;
        }
    }

    internal sealed class ObserverList<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> m_Observers = new List<IObserver<T>>();

        private sealed class Unsubscriber : IDisposable
        {
            public ObserverList<T> List; public IObserver<T> Observer;
            public void Dispose() => List.m_Observers.Remove(Observer);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            m_Observers.Add(observer);
            return new Unsubscriber { List = this, Observer = observer };
        }

        public void Publish(T value)
        {
            foreach (var o in m_Observers.ToArray()) o.OnNext(value);
        }
    }
}
