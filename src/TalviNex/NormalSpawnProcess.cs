/*
 * Default spawn step. It resolves a spawn point, records it for the conditions, and stops if any
 * gate fails. Otherwise it spawns the configured object unchanged.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class NormalSpawnProcess : SpawnProcess
    {
        #region Public Methods

        public override SpawnResult[] Execute(SpawnProcessData spawnProcessData, bool isLoaded = false)
        {
            var spawnPosition = spawnProcessData.GetSpawnPoint();
            // This is stored before the check so that conditions can test the chosen position. It
            // stays set even when the check fails and null is returned.
            spawnProcessData.VariableDataForSpawner.SelectedPosition = spawnPosition;

            if (!CheckConditions(spawnProcessData.SpawnConditionGroup.Conditions, spawnProcessData.VariableDataForSpawner))
                return null;

            return Spawn(spawnProcessData, isLoaded, spawnPosition);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// No variant choice is made here: the object configured in SpawnData is spawned as-is.
        /// </summary>
        protected override UnityEngine.Object SelectObjectToSpawn(SpawnData spawnData)
        {
            return spawnData.SpawnObject;
        }

        #endregion
    }
}
