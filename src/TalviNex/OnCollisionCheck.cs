/*
 * Turns each frame's overlaps of this object's Collider2D into enter, stay and exit callbacks.
 * Overlaps come from Layered2DPhysics at the object's z position, filtered by layer mask and
 * trigger setting. _cachedColliders holds colliders seen as overlapping. _retainColliders is
 * rebuilt every frame with those still overlapping, and any cached collider missing from it gets
 * an exit. A newly found collider receives enter before stay in the same frame.
 */
using System.Collections.Generic;
using Cinemachine;
using GameplayIngredients;
using GameplayIngredients.Events;
using NaughtyAttributes;
using TalviNex.Layered2DSystem;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(Collider2D))]
    public class OnCollisionCheck : EventBase
    {
        [SerializeField] private bool _useTag = true;
        [SerializeField] private bool _useTrigger = true;
        [InfoBox("성능이 그다지 좋지 않음!", EInfoBoxType.Warning)]
        [SerializeField] private LayerMask _collisionLayerMask;
        [SerializeField] [ParadoxNotion.Design.TagField] [ShowIf("_useTag")] private string _targetTag;
        [SerializeField] private Callable[] _onEnter;
        [SerializeField] private Callable[] _onStay;
        [SerializeField] private Callable[] _onExit;

        private Collider2D _collider;
        /// <summary>
        /// Built once in Awake, so changing _collisionLayerMask or _useTrigger at runtime has no
        /// effect.
        /// </summary>
        private ContactFilter2D _contactFilter;
        private List<Collider2D> _resultColliders = new List<Collider2D>();
        private HashSet<Collider2D> _cachedColliders = new HashSet<Collider2D>();
        private HashSet<Collider2D> _retainColliders = new HashSet<Collider2D>();

        private void Awake()
        {
            _collider = GetComponent<Collider2D>();

            _contactFilter = new ContactFilter2D()
            {
                useLayerMask = true,
                layerMask = _collisionLayerMask,
                useTriggers = _useTrigger
            };
        }

        private void Update()
        {
            _retainColliders.Clear();

            // The result list is reused, and only its first hitCount entries belong to this frame.
            int hitCount = Layered2DPhysics.OverlapLayered2DCollider(_collider, _collider.transform.position.z, _contactFilter, _resultColliders);

            for (int i = 0; i < hitCount; ++i)
            {
                var col = _resultColliders[i];

                // Colliders with the wrong tag are never tracked, so they get no enter, stay or
                // exit.
                if (_useTag && !IsCorrectTag(col))
                    continue;

                if (!_cachedColliders.Contains(col))
                {
                    _cachedColliders.Add(col);
                    Callable.Call(_onEnter, col.gameObject);
                }

                _retainColliders.Add(col);
                Callable.Call(_onStay, col.gameObject);
            }

            _cachedColliders.RemoveWhere(col =>
            {
                // A destroyed collider is dropped without an exit call.
                if (col == null)
                    return true;

                if (!_retainColliders.Contains(col))
                {
                    Callable.Call(_onExit, col.gameObject);
                    return true;
                }

                return false;
            });
        }

        private void OnDestroy()
        {
            // Still-tracked live colliders get a final exit only on destroy. Merely disabling the
            // component stops Update and sends no exits.
            foreach (var col in _cachedColliders)
            {
                if (col != null)
                    Callable.Call(_onExit, col.gameObject);
            }
        }

        private bool IsCorrectTag(Collider2D col)
        {
            return col.CompareTag(_targetTag);
        }
    }
}
