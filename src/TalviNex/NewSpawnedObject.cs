using System;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Added by a spawner to what it spawned: the spot and pool slot it took, what kind of spawn it is, and
    /// whether it was drawn. Disappearing tells the spawner once (with the game time), so it frees the slot and spot.
    /// </summary>
    public class NewSpawnedObject : MonoBehaviour
    {
        public int SpotIndex = -1;
        public int PoolIndex = -1;
        public SpawnedObjectType Type;

        public event Action<NewSpawnedObject, GameDateTime> OnDisappeared;

        public bool IsDrawn { get; private set; }

        private RestrictDrawingOneTime _restrictDrawing;
        private bool _hasDisappeared;

        private void Awake()
        {
            _restrictDrawing = GetComponentInChildren<RestrictDrawingOneTime>(true);
            if (_restrictDrawing)
                _restrictDrawing.OnDrawn += OnDrawn;
        }

        private void OnDestroy()
        {
            if (_restrictDrawing)
                _restrictDrawing.OnDrawn -= OnDrawn;
        }

        private void OnDrawn(bool isDrawn) => IsDrawn = isDrawn;

        /// <summary>
        /// Tells the spawner and removes the object.
        /// </summary>
        public void Disappear()
        {
            DisappearWithoutDestroyObject();
            Destroy(gameObject);
        }

        /// <summary>
        /// Tells the spawner only; the object is removed by its owner (e.g. a picked-up drop item).
        /// </summary>
        public void DisappearWithoutDestroyObject()
        {
            if (_hasDisappeared)
                return;

            _hasDisappeared = true;
            OnDisappeared?.Invoke(this, TimeManager.CurrentTime);
        }
    }
}
