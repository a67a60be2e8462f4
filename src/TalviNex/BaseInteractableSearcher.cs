/*
 * Runs a search coroutine over a list of search modules that Awake sorts by ascending priority.
 * Subclasses supply the Search coroutine, which decides how often to call
 * TargetTopPriorityInteractable. When _startSearchOnEnabled is set, enabling the component starts
 * the search and disabling it stops the search and clears every module's target. Awake runs before
 * the first OnEnable, so the modules are already sorted when the first pass runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public abstract class BaseInteractableSearcher : MonoBehaviour
    {
        [SerializeField]
        private bool _startSearchOnEnabled = true;

        [SerializeField]
        protected List<InteractableSearchModule> _searchModules = new();

        /// <summary>
        /// Handle of the single running search, kept so it can be stopped or replaced.
        /// </summary>
        private Coroutine _searchCoroutine = null;

        protected virtual void OnEnable()
        {
            if (_startSearchOnEnabled == true)
            {
                StartSearch();
            }
        }

        protected virtual void OnDisable()
        {
            if (_startSearchOnEnabled == true)
            {
                StopSearch();
            }
        }

        protected virtual void Awake()
        {
            _searchModules.Sort();
        }

        protected abstract IEnumerator Search();

        /// <summary>
        /// Stops any running search first, so at most one Search coroutine runs at a time.
        /// </summary>
        public void StartSearch()
        {
            if (_searchCoroutine != null)
            {
                StopCoroutine(_searchCoroutine);
                _searchCoroutine = null;
            }
            _searchCoroutine = StartCoroutine(Search());
        }

        /// <summary>
        /// Stopping also untargets every module, so no target stays highlighted after the search
        /// ends.
        /// </summary>
        public void StopSearch()
        {
            if (_searchCoroutine != null)
            {
                StopCoroutine(_searchCoroutine);
                _searchCoroutine = null;
            }
            ClearTargetInModules();
        }

        /// <summary>
        /// Walks the modules in sorted order, so the lowest priority numbers come first. Once a
        /// module finds a target, any later module with a higher number is untargeted instead of
        /// searched. Example: with priorities 0 and 1, if module 0 finds something, topPriority
        /// becomes 0 and module 1 is untargeted. If module 0 finds nothing, topPriority stays
        /// int.MaxValue and module 1 searches.
        /// </summary>
        public void TargetTopPriorityInteractable()
        {
            int topPriority = int.MaxValue;
            foreach(InteractableSearchModule module in _searchModules)
            {
                if (module.isActiveAndEnabled)
                {
                    // The comparison is strict, so modules with the same priority as the current
                    // winner still search and keep their own targets.
                    if (topPriority < module.Priority)
                    {
                        module.Interactor.Untarget();
                        continue;
                    }
                    Interaction.Interactable newTarget = Interaction.Interactable.Search(module, out Collider2D[] searchedColliders);
                    module.Interactor.Target(newTarget, searchedColliders);
                    if (newTarget && module.Priority < topPriority)
                    {
                        topPriority = module.Priority;
                    }
                }
            }
        }

        public void ClearTargetInModules()
        {
            foreach (InteractableSearchModule module in _searchModules)
            {
                // Skips modules that have no Interactor assigned.
                if (module.Interactor)
                    module.Interactor.Untarget();
            }
        }
    }
}
