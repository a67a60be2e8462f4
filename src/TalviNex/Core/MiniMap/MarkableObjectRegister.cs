/*
 * Keeps a static list of markable objects and raises an event after each one is added or removed,
 * so listeners see the list already updated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Core.MiniMap
{
    /// <summary>
    /// The markable objects present now; an open minimap adds and removes markers as they come and go.
    /// </summary>
    public static class MarkableObjectRegister
    {
        private static readonly List<IMarkable> _markables = new List<IMarkable>();

        public static event Action<IMarkable> OnMarkerRegistered;
        public static event Action<IMarkable> OnMarkerUnregistered;

        public static IReadOnlyList<IMarkable> Markables => _markables;

        /// <summary>
        /// Runs when play starts, so the list and subscribers from an earlier play session do not
        /// carry over when the domain is not reloaded.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void Initialize()
        {
            _markables.Clear();
            OnMarkerRegistered = null;
            OnMarkerUnregistered = null;
        }

        public static void Register(IMarkable markable)
        {
            // Null and already-listed objects are ignored, so the registered event fires at most
            // once per object while it stays listed.
            if (markable == null || _markables.Contains(markable))
                return;

            _markables.Add(markable);
            OnMarkerRegistered?.Invoke(markable);
        }

        public static void Unregister(IMarkable markable)
        {
            // Unregistering an object that is not in the list raises no event.
            if (!_markables.Remove(markable))
                return;

            OnMarkerUnregistered?.Invoke(markable);
        }
    }
}
