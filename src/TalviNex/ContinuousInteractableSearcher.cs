/*
 * Repeats the priority search forever while running, pausing _searchRate seconds between passes
 * with a cached WaitForSeconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    public class ContinuousInteractableSearcher : BaseInteractableSearcher
    {
        [SerializeField]
        private float _searchRate = .1f;

        protected YieldInstruction _searchTick = null;
        /// <summary>
        /// Rebuilds the cached wait whenever the rate is edited. Awake calls it too, so the cache
        /// exists at runtime.
        /// </summary>
        private void OnValidate()
        {
            _searchTick = new WaitForSeconds(_searchRate);
        }
        protected override void Awake()
        {
            base.Awake();
            OnValidate();
        }

        protected override IEnumerator Search()
        {
            while (true)
            {
                TargetTopPriorityInteractable();
                yield return _searchTick;
            }
        }
    }
}
