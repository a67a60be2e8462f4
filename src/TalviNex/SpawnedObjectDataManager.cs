/*
 * Holds one spawner's fixed set of save slots and its live spawned objects, and Initialize must
 * run first. UpdateData tags each spawn result with a NewSpawnedObject, binds it to a slot and
 * subscribes the spawner's disappearance callback. GetDisappearedTime handles that callback by
 * marking the slot empty and dropping the object. GetAvailableIndex finds the first slot that may
 * be refilled.
 */
using TalviNex.Time;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public class SpawnedObjectDataManager
    {
        #region Fields

        public List<NewSpawnedObject> SpawnedInstances;
        /// <summary>
        /// One entry per allowed spawn. A spawned object's PoolIndex points into this array, and
        /// Spawner swaps in the saved array on load.
        /// </summary>
        public ISpawnedObjectData[] SpawnedObjectDatas;

        private SpawnerType _spawnerType;

        #endregion

        #region Methods

        public void Initialize(int maxCount, SpawnerType type)
        {
            SpawnedInstances = new List<NewSpawnedObject>();
            // With a maxCount of 0 there are no slots, so GetAvailableIndex always returns -1.
            SpawnedObjectDatas = new ISpawnedObjectData[maxCount];
            for (int i = 0; i < SpawnedObjectDatas.Length; i++)
            {
                SpawnedObjectDatas[i] = SpawnedObjectDataFactory.CreateInstance(type);
            }

            _spawnerType = type;
        }

        public void GetDisappearedTime(
            NewSpawnedObject spawnedObject,
            GameDateTime disappearedTime)
        {
            // 추가물이 아닌 경우에만 데이터를 업데이트한다.
            if (!spawnedObject.Type.HasFlag(SpawnedObjectType.Additional))
            {
                // Additional objects carry PoolIndex -1 and own no slot, which is why they are
                // skipped here.
                SpawnedObjectDatas[spawnedObject.PoolIndex].Disappeared = true;
                SpawnedObjectDatas[spawnedObject.PoolIndex].DisappearedTime = disappearedTime;
            }
            SpawnedInstances.Remove(spawnedObject);
        }

        public int GetAvailableIndex(GameTime respawnCooldown)
        {
            for (var i = 0; i < SpawnedObjectDatas.Length; i++)
            {
                // A slot is free when it is empty and at least respawnCooldown has passed since it
                // emptied. With a one-hour cooldown, a slot emptied at 10:00 is skipped at 10:30
                // and returned at 11:00.
                if (SpawnedObjectDatas[i].Disappeared &&
                    TimeManager.CurrentTime - SpawnedObjectDatas[i].DisappearedTime >= respawnCooldown)
                {
                    return i;
                }
            }
            return -1;
        }

        public void UpdateData(
            SpawnResult result,
            SpawnData spawnData,
            int spotIndex,
            GameTime respawnCooldown,
            Action<NewSpawnedObject, GameDateTime> onDisappearedCallback,
            SpawnedObjectDetailedData spawnerSaveData = null)
        {
            if (result != null)
            {
                var spawnedObject = result.SpawnedObject;

                var newObjStatus = spawnedObject.AddComponent<NewSpawnedObject>();
                newObjStatus.SpotIndex = spotIndex;
                newObjStatus.Type |= result.IsAdditional ? SpawnedObjectType.Additional : SpawnedObjectType.None;

                // The && limits the cast to creature spawners, which therefore must be given
                // CreatureSpawnData.
                if (_spawnerType == SpawnerType.Creature
                    && ((CreatureSpawnData)spawnData).UniqueSpawnObject == result.OriginalObject)
                {
                    newObjStatus.Type |= SpawnedObjectType.Unique;
                }

                // 로드하는 경우
                if (spawnerSaveData != null)
                {
                    // Loads keep the saved slot index, because Spawner has already copied the
                    // saved slots.
                    newObjStatus.PoolIndex = spawnerSaveData.PoolIndex;

                    var restrict = spawnedObject.GetComponentInChildren<RestrictDrawingOneTime>();
                    if (restrict != null && spawnerSaveData.IsDrawn)
                    {
                        restrict.Draw();
                    }
                }
                // 로드가 아닌 경우
                else
                {
                    // New non-additional spawns claim the first free slot and overwrite it with
                    // fresh data marked as present.
                    newObjStatus.PoolIndex = result.IsAdditional ? -1 : GetAvailableIndex(respawnCooldown);

                    var spawnedObjectData = SpawnedObjectDataFactory.CreateInstance(_spawnerType);
                    spawnedObjectData.Disappeared = false;

                    if (spawnedObjectData is SpawnedCreatureObjectData spawnedCreatureObjectData)
                    {
                        spawnedCreatureObjectData.IsUnique = newObjStatus.Type.HasFlag(SpawnedObjectType.Unique);
                    }

                    // 추가물이 아닌 경우
                    if (!result.IsAdditional)
                    {
                        SpawnedObjectDatas[newObjStatus.PoolIndex] = spawnedObjectData;
                    }
                }

                if (spawnedObject.TryGetComponent(out DropItem dropItem))
                {
                    dropItem.SetBeforeDestroyCallback(newObjStatus.DisappearWithoutDestroyObject);
                }

                // This subscription is what routes each disappearance back to the spawner.
                newObjStatus.OnDisappeared += onDisappearedCallback;
                SpawnedInstances.Add(newObjStatus);
            };
        }

        #endregion
    }
}
