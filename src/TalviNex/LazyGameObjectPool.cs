/*
 * Pools GameObject instances per source prefab in static dictionaries, so the pool is shared by
 * all callers and lasts until it is cleared. Get reuses a queued instance or instantiates one,
 * places and activates it, and records it as spawned. Return takes it off that record, deactivates
 * it and queues it. ClearAll destroys everything held in both dictionaries and empties them.
 * Return must receive the same prefab key that Get used, or the instance goes into another
 * prefab's queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public static class LazyGameObjectPool
    {
        #region Fields

        /// <summary>
        /// Inactive instances awaiting reuse, with one FIFO queue per prefab that is created the
        /// first time that prefab is used.
        /// </summary>
        private static Dictionary<GameObject, Queue<GameObject>> _releasedPools
             = new Dictionary<GameObject, Queue<GameObject>>();

        /// <summary>
        /// Instances given out by Get and not yet returned, kept so ClearAll can destroy live
        /// objects as well as queued ones.
        /// </summary>
        private static Dictionary<GameObject, List<GameObject>> _spawnedLists
            = new Dictionary<GameObject, List<GameObject>>();

        #endregion

        #region Methods

        public static GameObject Get(GameObject prefab, Vector3 pos, Quaternion rot)
        {
            if (prefab == null)
            {
                throw new ArgumentNullException(nameof(prefab));
            }

            // 꺼낸 게임오브젝트를 리스트에 저장
            if (!_releasedPools.TryGetValue(prefab, out var pool))
            {
                pool = new Queue<GameObject>();
                _releasedPools[prefab] = pool;
            }

            // An empty queue falls through to Instantiate, so the pool grows on demand. A reused
            // instance keeps all of its other state from before it was returned.
            GameObject instance = pool.Count > 0 ? pool.Dequeue() : UnityEngine.Object.Instantiate(prefab);

            instance.transform.SetPositionAndRotation(pos, rot);
            instance.SetActive(true);

            if (!_spawnedLists.TryGetValue(prefab, out var list))
            {
                _spawnedLists[prefab] = list = new List<GameObject>();
            }
            list.Add(instance);

            return instance;
        }

        public static void Return(GameObject prefab, GameObject instance)
        {
            if (prefab == null)
            {
                throw new ArgumentNullException(nameof(prefab));
            }

            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            // 해제한 인스턴스를 리스트에 저장
            if (!_releasedPools.TryGetValue(prefab, out var pool))
                _releasedPools[prefab] = pool = new Queue<GameObject>();

            if (_spawnedLists.TryGetValue(prefab, out var list))
            {
                // An instance that is not in the list is still queued, because List.Remove only
                // returns false in that case.
                list.Remove(instance);
            }

            // Deactivated before queuing so that pooled instances stay hidden until Get
            // reactivates them.
            instance.SetActive(false);
            pool.Enqueue(instance);
        }

        public static void ClearAll()
        {
            // Queued instances are destroyed first, then live ones. After both calls the next Get
            // instantiates fresh copies.
            ClearPools();
            ClearLists();
        }

        private static void ClearPools()
        {
            ClearCollections(_releasedPools, "Released Pool");
        }

        private static void ClearLists()
        {
            ClearCollections(_spawnedLists, "Spawned List");
        }

        /// <summary>
        /// Destroys each non-null GameObject in every queue or list value, empties that collection,
        /// then empties the dictionary and writes one combined log. Entries that were already
        /// destroyed compare equal to null under Unity's equality, so they are skipped and not
        /// counted. Values of any other type only add a warning line.
        /// </summary>
        private static void ClearCollections<T>(Dictionary<GameObject, T> collections, string collectionName)
        {
            var log = $"[LazyGameObjectPool]: Clearing all {collectionName}s\n";
            log += $"Clearing {collections.Count} {collectionName}s\n";

            var cleanedCount = 0;
            foreach (var collection in collections.Values)
            {
                // 컬렉션의 개수 로그
                if (collection is ICollection<GameObject> countableCollection)
                {
                    log += $"This {collectionName} has {countableCollection.Count} numbers of objects\n";
                }

                // 큐 처리
                if (collection is Queue<GameObject> queue)
                {
                    while (queue.Count > 0)
                    {
                        var obj = queue.Dequeue();
                        if (obj != null)
                        {
                            cleanedCount++;
                            log += $"{cleanedCount}. {obj.name}\n";
                            UnityEngine.Object.Destroy(obj);
                        }
                    }
                    queue.Clear();
                }
                // 리스트 처리
                else if (collection is List<GameObject> list)
                {
                    foreach (var obj in list)
                    {
                        if (obj != null)
                        {
                            cleanedCount++;
                            log += $"{cleanedCount}. {obj.name}\n";
                            UnityEngine.Object.Destroy(obj);
                        }
                    }
                    list.Clear();
                }
                else
                {
                    log += $"[Warning] Unknown collection type for {collectionName}\n";
                }
            }

            // Removing the keys makes the next Get or Return create a new collection for that
            // prefab.
            collections.Clear();

            log += $"Total {cleanedCount} Object manually cleared\n";
            log += "Clear Complete\n";

            Debug.Log(log);
        }

        #endregion
    }
}
