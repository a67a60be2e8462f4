/*
 * Holds the outcome of spawn calls: each result pairs the created GameObject with the asset it
 * came from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public class SpawnResult
    {
        #region Variables

        public GameObject SpawnedObject;
        /// <summary>
        /// The item definition or prefab that SpawnInternal was given.
        /// </summary>
        public UnityEngine.Object OriginalObject;
        public bool IsAdditional;
        /// <summary>
        /// This is set by Spawn after construction, not by the constructor.
        /// </summary>
        public SelectableSpot SpawnedSpot;

        #endregion

        #region Constructor

        /// <summary>
        /// isAdditional defaults to false, and Spawn overrides it only for load requests.
        /// </summary>
        public SpawnResult(GameObject spawnedObject, UnityEngine.Object originalObject, bool isAdditional = false)
        {
            SpawnedObject = spawnedObject;
            OriginalObject = originalObject;
            IsAdditional = isAdditional;
        }
        #endregion
    }

    [System.Serializable]
    public class SpawnResultsContainer
    {
        #region Variables

        private SpawnResult[] _spawnResults;

        #endregion

        #region Constructor

        public SpawnResultsContainer(SpawnResult[] spawnResults)
        {
            this._spawnResults = spawnResults;
        }

        #endregion

        #region Public Methods

        public List<GameObject> GetSpawnedGameObjects()
        {
            List<GameObject> spawnedGameObjects = new List<GameObject>();
            foreach (SpawnResult spawnResult in _spawnResults)
            {
                spawnedGameObjects.Add(spawnResult.SpawnedObject);
            }
            // An empty result set returns null rather than an empty list, so callers must check
            // for null.
            if (spawnedGameObjects.Count <= 0)
                return null;

            return spawnedGameObjects;
        }

        #endregion
    }
}
