/*
 * Serializable per-slot spawn state: position, whether the slot is empty, and when it emptied. The
 * attributes on the backing fields let Unity serialize the auto-properties.
 */
using TalviNex.Time;
using System;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class SpawnedObjectData : ISpawnedObjectData
    {
        #region Properties

        [field: SerializeField]
        public Vector3 Position { get; set; }

        [field: SerializeField]
        public bool Disappeared { get; set; }

        [field: SerializeField]
        public GameDateTime DisappearedTime { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts out empty so that freshly allocated slots can be filled.
        /// </summary>
        public SpawnedObjectData()
        {
            Disappeared = true;
        }

        #endregion
    }
}
