/*
 * Slot data for creature spawners that also records whether the spawned creature was the unique
 * spawn object.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class SpawnedCreatureObjectData : SpawnedObjectData
    {
        #region Properties

        [field: SerializeField]
        public bool IsUnique { get; set; }

        #endregion
    }
}
