/*
 * Describes one spawn request: where to spawn, which gates to check, what to spawn, and whether it
 * counts. The load subclass adds a fixed saved position and the flags restored from a save.
 */
using UnityEngine;

namespace TalviNex
{
    public class SpawnProcessData
    {
        #region Variables

        public VariableDataForSpawner VariableDataForSpawner;
        public SpawnConditionGroup SpawnConditionGroup;
        public SpawnData SpawnData;
        public SelectableSpot SelectableSpot;
        public Transform ParentTransform;
        /// <summary>
        /// When false, the spawned object is not added to CurrentNumberOfSpawnObjects.
        /// </summary>
        public bool UpdateCurrentCount;

        #endregion

        #region Constructor

        public SpawnProcessData(VariableDataForSpawner variableDataForSpawner, SpawnConditionGroup spawnConditionGroup,
            SpawnData spawnData, SelectableSpot spawnableSpot, Transform parentTransform, bool updateCurrentCount)
        {
            this.VariableDataForSpawner = variableDataForSpawner;
            this.SpawnConditionGroup = spawnConditionGroup;
            this.SpawnData = spawnData;
            this.SelectableSpot = spawnableSpot;
            this.ParentTransform = parentTransform;
            this.UpdateCurrentCount = updateCurrentCount;
        }

        /// <summary>
        /// This copies references only, so the copy shares the same VariableDataForSpawner
        /// counters, condition group and spot.
        /// </summary>
        public SpawnProcessData(SpawnProcessData data)
        {
            this.VariableDataForSpawner = data.VariableDataForSpawner;
            this.SpawnConditionGroup = data.SpawnConditionGroup;
            this.SpawnData = data.SpawnData;
            this.SelectableSpot = data.SelectableSpot;
            this.ParentTransform = data.ParentTransform;
            this.UpdateCurrentCount = data.UpdateCurrentCount;
        }

        #endregion

        #region Public Methods

        public virtual Vector3 GetSpawnPoint()
        {
            // Fresh requests ask the selectable spot for a position each time.
            return this.SelectableSpot.GetSpotPosition();
        }

        #endregion
    }

    /// <summary>
    /// Request rebuilt from save data: it respawns at the stored point with the stored unique,
    /// additional and drawn flags.
    /// </summary>
    public class SpawnProcessDataForLoad : SpawnProcessData
    {
        #region Variables

        public Vector3 SpawnPoint;
        /// <summary>
        /// Read by SelectSavedSpawnObject to choose the unique variant instead of the normal
        /// object.
        /// </summary>
        public bool IsUnique;
        public bool IsAdditional;
        public bool IsDrawn;

        #endregion

        #region Constructor

        public SpawnProcessDataForLoad(VariableDataForSpawner variableDataForSpawner, SpawnConditionGroup spawnConditionGroup,
            SpawnData spawnData, SelectableSpot spawnableSpot, Vector3 spawnPoint, Transform parentTransform,
            bool updateCurrentCount, bool isUnique, bool isAdditional, bool isDrawn) :
            base(variableDataForSpawner, spawnConditionGroup, spawnData, spawnableSpot, parentTransform, updateCurrentCount)
        {
            this.SpawnPoint = spawnPoint;
            this.IsDrawn = isDrawn;
            this.IsUnique = isUnique;
            this.IsAdditional = isAdditional;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A load respawns at the saved point rather than asking the spot again.
        /// </summary>
        public override Vector3 GetSpawnPoint()
        {
            return SpawnPoint;
        }

        #endregion
    }
}
