/*
 * Mutable runtime state shared by one spawner's requests: the live count, its cap, and the last
 * chosen position.
 */
using UnityEngine;

namespace TalviNex
{
    public class VariableDataForSpawner
    {
        #region Variables

        /// <summary>
        /// Starts at 0 and is incremented by SpawnInternal when a request counts.
        /// </summary>
        public int CurrentNumberOfSpawnObjects;
        public int MaxNumberOfSpawnObjects;
        public Vector3 SelectedPosition;

        #endregion

        #region Constructor

        public VariableDataForSpawner(int maxNumberOfSpawnObjects)
        {
            this.MaxNumberOfSpawnObjects = maxNumberOfSpawnObjects;
            this.CurrentNumberOfSpawnObjects = 0;
        }

        #endregion
    }
}
