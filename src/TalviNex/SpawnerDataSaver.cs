/*
 * Saves a spawner's live objects under its unique ID and caches loaded data for the spawner to
 * read. Save snapshots each live instance in PoolIndex order and writes the record. It then
 * destroys those instances and resets the spawner, so saving also clears them from the scene. Load
 * only fills the cache. TryGetSpawnerSavedData hands the cache out, and DeleteSavedData drops it.
 */
using System;
using System.Linq;
using TalviNex.Core;
using TalviNex.Save;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(Spawner))]
    [RequireComponent(typeof(UniqueIDReference))]
    public class SpawnerDataSaver : MonoBehaviour, ISaveSession
    {
        #region Variables

        [SerializeField] private Spawner _spawner;

        private SpawnerSaveData _dataContainer;

        #endregion

        #region Public Methods

        public void Save()
        {
            var spots = GetComponentsInChildren<SelectablePoint>(true)
               .Select(component => component.transform.position);
            // Logs each child spot position on its own bullet line, or a fallback note when none
            // are found.
            var spawnSpotsLogMessage = spots.Count() > 0 ? $"- {string.Join("\n- ", spots)}" : "- (스팟 포인트를 찾을 수 없음, 바깥에 있을 수도 있음)";
            Debug.Log($"[{nameof(SpawnerDataSaver)}] {gameObject.scene.name}/{gameObject.name} 세이브 요청\n" +
                $"{spawnSpotsLogMessage}", gameObject);

            var spawnedObjectDataManager = _spawner.SpawnedObjectDataManager;
            // The manager is null until the first spawn attempt. In that case the save is skipped
            // and nothing is destroyed or reset.
            if(spawnedObjectDataManager== null)
            {
                Debug.LogWarning($"[{nameof(SpawnerDataSaver)}] TrySpawn이 일어나기 전에 세이브를 시도했습니다, 이 동작은 무시됩니다.", gameObject);
                return;
            }
            var spawnedObjectDatas = spawnedObjectDataManager.SpawnedObjectDatas;

            // This query is lazy: it drops instances Unity reports as destroyed, and it runs again
            // in the destroy loop below.
            var instances = spawnedObjectDataManager.SpawnedInstances
                .Where(instance => instance);
            // Sorted by pool slot, so detail index i differs from PoolIndex. For example,
            // instances with PoolIndex 2, 0 and 5 land at i = 0, 1 and 2 as 0, 2 and 5.
            var spawnedInstances = instances.OrderBy(x => x.PoolIndex).ToArray();

            SpawnerSaveData spawnerSaveData = new SpawnerSaveData
            {
                SpawnedObjectDatas = spawnedObjectDatas,
                DetailedDatas = new SpawnedObjectDetailedData[spawnedInstances.Length],
                SavedDateTime = TimeManager.CurrentTime
            };

            for (int i = 0; i < spawnedInstances.Length; i++)
            {
                if (spawnedInstances[i] != null)
                {
                    spawnerSaveData.DetailedDatas[i] = new SpawnedObjectDetailedData {
                        Position = spawnedInstances[i].transform.position,
                        IsUnique = spawnedInstances[i].Type.HasFlag(SpawnedObjectType.Unique),
                        IsAdditional = spawnedInstances[i].Type.HasFlag(SpawnedObjectType.Additional),
                        SpotIndex = spawnedInstances[i].SpotIndex,
                        IsDrawn = spawnedInstances[i].IsDrawn
                    };

                    // Only non-additional instances copy their position into their pool slot and
                    // record PoolIndex. Additional ones keep PoolIndex -1.
                    if (!spawnedInstances[i].Type.HasFlag(SpawnedObjectType.Additional))
                    {
                        spawnerSaveData.SpawnedObjectDatas[spawnedInstances[i].PoolIndex].Position = spawnerSaveData.DetailedDatas[i].Position;
                        spawnerSaveData.DetailedDatas[i].PoolIndex = spawnedInstances[i].PoolIndex;
                    }
                }
            }

            SaveFunction.Save(this.GetUniqueID(), spawnerSaveData);

            foreach (var instance in instances)
            {
                Destroy(instance.gameObject);
            }

            // The reset comes after saving and destroying, so the spawner starts empty.
            _spawner.Reset();
        }

        public void Load()
        {
            // This fills the cache only; nothing is spawned here.
            SaveFunction.Load(this.GetUniqueID(), out _dataContainer);
        }

        public void DeleteSavedData()
        {
            // Later TryGetSpawnerSavedData calls return false until Load runs again.
            _dataContainer = null;
        }

        public bool TryGetSpawnerSavedData(out SpawnerSaveData spawnerSaveData)
        {
            spawnerSaveData = _dataContainer;

            // Returns true only when a loaded record is cached.
            return _dataContainer != null;
        }

        #endregion
    }

    #region Datas


    [Serializable]
    public class SpawnerSaveData
    {
        /// <summary>
        /// One entry per live instance, in PoolIndex order.
        /// </summary>
        public SpawnedObjectDetailedData[] DetailedDatas;
        public ISpawnedObjectData[] SpawnedObjectDatas;
        public GameDateTime SavedDateTime;
    }

    [Serializable]
    public class SpawnedObjectDetailedData
    {
        public Vector3 Position;
        /// <summary>
        /// -1 means no pool slot, as with additional instances.
        /// </summary>
        public int PoolIndex = -1;
        public int SpotIndex = -1;
        public bool IsUnique;
        public bool IsAdditional;
        public bool IsDrawn;
    }

    #endregion
}
