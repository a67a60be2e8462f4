using System.Collections.Generic;
using GameplayIngredients;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Spreads noises (a creature's call, a toy's squeak...) to every enabled NoiseListener in range.
    /// </summary>
    [ManagerDefaultPrefab("NoiseManager")]
    public class NoiseManager : Manager
    {
        private static readonly List<NoiseListener> _listeners = new List<NoiseListener>();

        internal static void Register(NoiseListener listener)
        {
            if (!_listeners.Contains(listener))
                _listeners.Add(listener);
        }

        internal static void Unregister(NoiseListener listener)
        {
            _listeners.Remove(listener);
        }

        public void GenerateNoise(string entityKind, string tag, Transform source, Area location)
        {
            if (source == null)
                return;

            GenerateNoise(entityKind, tag, source.position, location);
        }

        public void GenerateNoise(string entityKind, string tag, Vector3 position, Area location)
        {
            // Copied: a listener may disable itself (or others) while it hears.
            foreach (var listener in _listeners.ToArray())
            {
                if (listener != null && listener.isActiveAndEnabled)
                    listener.TryHear(entityKind, tag, position, location);
            }
        }
    }
}
