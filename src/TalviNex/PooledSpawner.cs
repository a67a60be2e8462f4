/*
 * Forwards spawn and release calls straight to LazyGameObjectPool, so Release needs the same
 * prefab that Spawn was given.
 */
using UnityEngine;

namespace TalviNex
{
    public static class PooledSpawner
    {
        #region Methods

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return LazyGameObjectPool.Get(prefab, position, rotation);
        }

        public static void Release(GameObject prefab, GameObject instance)
        {
            LazyGameObjectPool.Return(prefab, instance);
        }

        #endregion
    }
}
