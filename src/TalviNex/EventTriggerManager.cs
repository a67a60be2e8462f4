/*
 * Keeps two registries keyed by event name, one of plain callbacks and one of coroutine factories,
 * both cleared when play starts. Notify and NotifyWithCallback first run the plain callbacks, then
 * create a coroutine from each factory and start it on the given owner or on the global runner.
 * NotifyWithCallback then waits for all the started coroutines before calling back, or calls back
 * at once when there is nothing to wait for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Named game events ("OnAwake", "OnSleeping", events sent from Lua...). Listeners subscribe by name; a
    /// listener may be a coroutine, which NotifyWithCallback waits for before calling back.
    /// </summary>
    public static class EventTriggerManager
    {
        /// <summary>
        /// Lists keep insertion order and allow duplicates, so a listener added twice runs twice.
        /// </summary>
        private static readonly Dictionary<string, List<Action>> _listeners = new Dictionary<string, List<Action>>();
        /// <summary>
        /// Holds factories rather than coroutines, so each notification gets a fresh IEnumerator.
        /// </summary>
        private static readonly Dictionary<string, List<Func<IEnumerator>>> _routineListeners = new Dictionary<string, List<Func<IEnumerator>>>();

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            // Cleared at subsystem registration so subscriptions from an earlier play session do
            // not carry over when the domain is not reloaded.
            _listeners.Clear();
            _routineListeners.Clear();
        }

        public static void AddListener(string eventName, Action listener) => Add(_listeners, eventName, listener);

        public static void RemoveListener(string eventName, Action listener) => Remove(_listeners, eventName, listener);

        public static void AddListener(string eventName, Func<IEnumerator> listener) => Add(_routineListeners, eventName, listener);

        public static void RemoveListener(string eventName, Func<IEnumerator> listener) => Remove(_routineListeners, eventName, listener);

        /// <summary>
        /// Calls every listener of the event; coroutine listeners run on the global coroutine runner.
        /// </summary>
        public static void Notify(string eventName)
        {
            if (string.IsNullOrEmpty(eventName))
                return;

            InvokeListeners(eventName);
            // A null owner sends every routine to the global runner.
            StartRoutines(eventName, null);
        }

        /// <summary>
        /// Calls every listener of the event, runs its coroutine listeners on the owner and calls back once all of
        /// them have ended.
        /// </summary>
        public static void NotifyWithCallback(string eventName, MonoBehaviour owner, Action callback)
        {
            if (string.IsNullOrEmpty(eventName))
            {
                // The callback still runs for an empty name, so a caller waiting on it is answered
                // in this case too.
                callback?.Invoke();
                return;
            }

            InvokeListeners(eventName);
            var routines = StartRoutines(eventName, owner);
            if (routines.Count == 0)
            {
                // With no coroutine listeners the callback runs synchronously, before this method
                // returns.
                callback?.Invoke();
                return;
            }

            // The waiting coroutine also runs on the owner when the owner is active.
            RunOn(owner, WaitAndCall(routines, callback));
        }

        private static void InvokeListeners(string eventName)
        {
            if (!_listeners.TryGetValue(eventName, out var listeners))
                return;

            // Iterates a copy, so a listener may add or remove listeners during the notification
            // without breaking the loop.
            foreach (var listener in listeners.ToArray())
            {
                try
                {
                    listener?.Invoke();
                }
                catch (Exception e)
                {
                    // A throwing listener is logged and the rest still run.
                    Debug.LogException(e);
                }
            }
        }

        private static List<Coroutine> StartRoutines(string eventName, MonoBehaviour owner)
        {
            var routines = new List<Coroutine>();
            if (!_routineListeners.TryGetValue(eventName, out var listeners))
                return routines;

            foreach (var listener in listeners.ToArray())
            {
                // Each factory is called here; a factory that returns null is skipped and not
                // waited for.
                var routine = listener?.Invoke();
                if (routine != null)
                    routines.Add(RunOn(owner, routine));
            }

            return routines;
        }

        private static Coroutine RunOn(MonoBehaviour owner, IEnumerator routine)
        {
            // An inactive or destroyed owner cannot start coroutines, so the global runner takes
            // over.
            return owner != null && owner.isActiveAndEnabled
                ? owner.StartCoroutine(routine)
                : GlobalCoroutineRunner.StartCoroutine(routine);
        }

        private static IEnumerator WaitAndCall(List<Coroutine> routines, Action callback)
        {
            // Yields each routine in turn. Because all of them were started together, the wait
            // ends when the longest-running one has ended.
            foreach (var routine in routines)
                yield return routine;

            callback?.Invoke();
        }

        private static void Add<T>(Dictionary<string, List<T>> table, string eventName, T listener)
        {
            if (string.IsNullOrEmpty(eventName) || listener == null)
                return;

            if (!table.TryGetValue(eventName, out var list))
                table[eventName] = list = new List<T>();

            list.Add(listener);
        }

        private static void Remove<T>(Dictionary<string, List<T>> table, string eventName, T listener)
        {
            // Removes one occurrence of the listener; a list left empty stays in the table.
            if (!string.IsNullOrEmpty(eventName) && table.TryGetValue(eventName, out var list))
                list.Remove(listener);
        }
    }
}
