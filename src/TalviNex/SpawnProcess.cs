/*
 * Shared spawn pipeline. It picks an object, creates it as an inventory item or a GameObject
 * prefab, and returns it in a one-element SpawnResult array. A fresh spawn lets the subclass pick
 * through SelectObjectToSpawn(SpawnData). A load-time spawn reuses the unique-or-normal choice
 * stored in SpawnProcessDataForLoad, so no new roll is made. The spawner's live counter is bumped
 * only when the request asks for it.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using TalviNex;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public abstract class SpawnProcess
    {
        #region Public Methods

        public abstract SpawnResult[] Execute(SpawnProcessData spawnProcessData, bool isLoaded = false);

        #endregion

        #region Protected Methods

        protected abstract UnityEngine.Object SelectObjectToSpawn(SpawnData spawnData);

        protected SpawnResult[] Spawn(SpawnProcessData spawnProcessData, bool isLoaded, Vector3 spawnPosition)
        {
            UnityEngine.Object objectToSpawn = SelectObjectToSpawn(spawnProcessData, isLoaded);

            // A null choice creates nothing and returns null instead of an array. For example, a
            // saved unique record whose SpawnData is not CreatureSpawnData produces null here.
            if (objectToSpawn == null)
                return null;

            SpawnResult spawnedObject = SpawnInternal(objectToSpawn,
                                                       spawnPosition,
                                                       spawnProcessData.ParentTransform,
                                                       spawnProcessData.UpdateCurrentCount,
                                                       spawnProcessData.VariableDataForSpawner);
            // The spot is attached here because SpawnInternal never sees the request.
            spawnedObject.SpawnedSpot = spawnProcessData.SelectableSpot;

            // On load, an object restored without counting toward the current total is marked
            // additional. Fresh spawns keep the constructor default of false.
            if (spawnProcessData is SpawnProcessDataForLoad)
            {
                spawnedObject.IsAdditional = !spawnProcessData.UpdateCurrentCount;
            }

            return new SpawnResult[] { spawnedObject };
        }

        protected SpawnResult SpawnInternal(UnityEngine.Object objectToSpawn,
                                              Vector3 position,
                                              Transform parentTransform,
                                              bool updateCurrentCount, VariableDataForSpawner variableDataForSpawner)
        {
            GameObject spawnedObject;
            // This is an exact type test, so a subclass of ItemDefinition would take the
            // GameObject cast below instead.
            if (objectToSpawn.GetType()==typeof(ItemDefinition))
            {
                // Items are created with quantity 1 and a zero rotation vector under the given
                // parent.
                spawnedObject = ItemObjectFactory.CreateItemObject(objectToSpawn as ItemDefinition,
                                                                    1,
                                                                    position,
                                                                    Vector3.zero,
                                                                    parentTransform).gameObject;
            }
            else
            {
                // Prefabs are placed with no rotation.
                spawnedObject = UnityEngine.Object.Instantiate((GameObject)objectToSpawn,
                                                                position,
                                                                Quaternion.identity, parentTransform);
            }            

            SpawnResult spawnResult = new SpawnResult(spawnedObject, objectToSpawn);

            // The shared counter is incremented here, once per created object, and only when the
            // request asks for it.
            if (updateCurrentCount)
            {
                variableDataForSpawner.CurrentNumberOfSpawnObjects++;
            }

            return spawnResult;
        }

        protected bool CheckConditions(ICondition[] conditions, VariableDataForSpawner variableDataForSpawner)
        {
            return global::ConditionsChecker.CheckConditions(conditions, variableDataForSpawner);
        }

        /// <summary>
        /// isLoaded picks the source: the subclass's fresh choice, or the choice recorded in the
        /// save.
        /// </summary>
        protected virtual UnityEngine.Object SelectObjectToSpawn(SpawnProcessData spawnProcessData, bool isLoaded)
        {
            if (!isLoaded)
            {
                return SelectObjectToSpawn(spawnProcessData.SpawnData);
            }
            else
            {
                return SelectSavedSpawnObject(spawnProcessData as SpawnProcessDataForLoad);
            }
        }

        protected UnityEngine.Object SelectSavedSpawnObject(SpawnProcessDataForLoad data)
        {
            // A non-unique saved record respawns the normal object. A unique record needs
            // CreatureSpawnData to find its variant; otherwise the result is null.
            if (!data.IsUnique) return data.SpawnData.SpawnObject;
            return (data.SpawnData as CreatureSpawnData)?.UniqueSpawnObject;
        }

        #endregion
    }
}
