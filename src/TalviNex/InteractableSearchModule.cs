/*
 * Describes one search area for an Interactor. It supplies the area's Collider2D shape, a layer
 * mask, an interaction-type filter, a pivot for distance checks and a reusable hit buffer.
 * Interactable.Search reads these through ISearchModule. CompareTo orders modules by _priority, so
 * searcher lists sort with the lowest number first. Awake caches the collider and, when layered
 * search is on, the ILayered2D from a parent, which the layered overlap query reads.
 */
using NaughtyAttributes;
using TalviNex.Interaction;
using TalviNex.Layered2DSystem;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    [RequireComponent(typeof(Collider2D))]
    public class InteractableSearchModule : MonoBehaviour, Interactable.ISearchModule, System.IComparable<InteractableSearchModule>
    {
        [SerializeField]
        private bool _useLayered2D = true;

        [SerializeField, InfoBox("낮을 수록 우선순위가 높습니다.")]
        private int _priority;

        [SerializeField, Space]
        private Interactor _interactor;

        [SerializeField]
        private LayerMask _searchLayers;

        [SerializeField]
        private InteractionTypeFilter _interactionFilter;

        [SerializeField]
        private Transform _distanceMeasuringPivot;

        /// <summary>
        /// Caps the hits per search: overlaps beyond this many do not fit the buffer and are not
        /// returned.
        /// </summary>
        private const int MAX_SEARCHED_COLLIDER_COUNT = 16;

        public int Priority => _priority;
        public Collider2D Collider { get; private set; }
        public Interactor Interactor => _interactor;
        public InteractionTypeFilter InteractionFilter => _interactionFilter;

        /// <summary>
        /// Falls back to this module's own transform when no pivot is assigned.
        /// </summary>
        public Transform Pivot => _distanceMeasuringPivot != null ? _distanceMeasuringPivot : transform;

        /// <summary>
        /// One buffer is reused by every search. Search clears the entries past the latest hit
        /// count.
        /// </summary>
        public Collider2D[] OverlapColliders { get; } = new Collider2D[MAX_SEARCHED_COLLIDER_COUNT];

        /// <summary>
        /// Builds a new filter on each read from the current mask, with trigger colliders included.
        /// </summary>
        public ContactFilter2D ContactFilter => new ContactFilter2D() { useLayerMask = true, useTriggers = true, layerMask = _searchLayers };

        public bool UseLayered2D => _useLayered2D;

        public ILayered2D LayeredObject { get; private set; } = null;

        private void Awake()
        {
            Collider = GetComponent<Collider2D>();
            if (_useLayered2D)
            {
                LayeredObject = GetComponentInParent<ILayered2D>();
            }
        }

        /// <summary>
        /// Clears this module's target when it is disabled, because disabled modules are skipped by
        /// searches.
        /// </summary>
        private void OnDisable()
        {
            Interactor.Untarget();
        }

        public int CompareTo(InteractableSearchModule other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (other is null) return 1;
            if (this is null) return -1;

            // Ascending order, so priority 0 sorts before 3.
            return _priority.CompareTo(other._priority);
        }
    }
}
