using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Spawns effect prefabs, optionally under a parent, and keeps the ones it is asked to manage
    /// so they can be cleared from that parent later; a timed effect removes itself when its time
    /// is up.
    /// </summary>
    public static class EffectManager
    {
        private static readonly List<(GameObject effect, Transform parent)> _managedEffects = new List<(GameObject, Transform)>();

        /// <summary>
        /// With <paramref name="positionRelativeToParent"/> the position and rotation (Euler
        /// angles) are in the parent's space, else in the world's. A managed effect can be cleared
        /// by ClearAllEffectsInTransform.
        /// </summary>
        public static GameObject PlayEffect(GameObject prefab, Transform parent, Vector3 position = default, Vector3 rotation = default,
            bool positionRelativeToParent = false, bool managed = true)
        {
            if (!prefab)
            {
                return null;
            }

            var effect = UnityEngine.Object.Instantiate(prefab, parent);
            if (positionRelativeToParent && parent)
            {
                effect.transform.localPosition = position;
                effect.transform.localRotation = Quaternion.Euler(rotation);
            }
            else
            {
                effect.transform.position = position;
                effect.transform.rotation = Quaternion.Euler(rotation);
            }

            if (managed)
            {
                _managedEffects.RemoveAll(x => !x.effect);
                _managedEffects.Add((effect, parent));
            }

            return effect;
        }

        /// <summary>
        /// A managed effect removed after <paramref name="playTime"/> seconds (0: kept until
        /// cleared), then <paramref name="onEffectEnded"/> runs. With
        /// <paramref name="clearPreviousEffects"/> the parent's earlier effects go first.
        /// </summary>
        public static GameObject PlayEffect(GameObject prefab, Transform parent, Vector3 position, Vector3 rotation, float playTime,
            Action onEffectEnded, bool positionRelativeToParent, bool clearPreviousEffects)
        {
            if (clearPreviousEffects && parent)
            {
                ClearAllEffectsInTransform(parent);
            }

            var effect = PlayEffect(prefab, parent, position, rotation, positionRelativeToParent);
            if (effect && playTime > 0f)
            {
                GlobalCoroutineRunner.StartCoroutine(RemoveAfter(effect, playTime, onEffectEnded));
            }

            return effect;
        }

        public static void ClearAllEffectsInTransform(Transform parent)
        {
            foreach (var (effect, effectParent) in _managedEffects.ToArray())
            {
                if (effect && effectParent == parent)
                {
                    UnityEngine.Object.Destroy(effect);
                }
            }

            _managedEffects.RemoveAll(x => !x.effect || x.parent == parent);
        }

        private static IEnumerator RemoveAfter(GameObject effect, float playTime, Action onEffectEnded)
        {
            yield return new WaitForSeconds(playTime);
            if (effect)
            {
                UnityEngine.Object.Destroy(effect);
            }

            onEffectEnded?.Invoke();
        }
    }
}
