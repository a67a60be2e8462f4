/*
 * Keeps one shared list of cat transforms answering the current noise, plus the position that
 * noise came from, and picks the registered cat closest to that position. Calls must run in order:
 * InitializeBeforeResisterCats clears the list and records the source, cats then register, and
 * FindNearestCat reads the result.
 */
using System;
using System.Collections.Generic;
using TalviNex.Utility;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    public static class CatToyEventManager
    {
        private static readonly List<Transform> _appliedAtCatToyCats = new List<Transform>();
        private static Vector3 _noisePosition;

        public static void InitializeBeforeResisterCats(Transform transform)
        {
            _appliedAtCatToyCats.Clear();
            _noisePosition = transform.position;
        }

        public static void ResisterAppliedAtCatToyCats(Transform catTransform)
        {
            // A cat that registers twice is stored once, so it cannot be weighed twice.
            if (_appliedAtCatToyCats.Contains(catTransform) == false)
            {
                _appliedAtCatToyCats.Add(catTransform);
            }
        }

        /// <summary>
        /// Returns null when no cat has registered. The comparison is strict, so on a tie the first
        /// registered cat wins: two cats both at distance 3 give the earlier one.
        /// </summary>
        public static Transform FindNearestCat()
        {
            Transform retTransform = null;
            float minDistance = float.MaxValue;
            foreach (Transform catTransform in _appliedAtCatToyCats)
            {
                var distance = Vector3.Distance(_noisePosition, catTransform.position);
                if (minDistance > distance)
                {
                    retTransform = catTransform;
                    minDistance = distance;
                }
            }

            return retTransform;
        }
    }
}
