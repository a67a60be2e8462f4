/*
 * Turns a tilemap into an icy surface: trigger events relayed from the tilemap attach a slipping
 * mover component to each valid body that enters (the player or a throwable grabbable) and remove
 * it on exit. Separate sensor colliders watch for an object identified as the heat potion. When it
 * touches a sensor, the area marks itself melted, stops and destroys every mover, and fades the
 * tilemap's alpha to zero before raising the after-melt event. Awake must run before OnEnable,
 * because it creates the relays that OnEnable subscribes to. The mover dictionary is the state
 * shared by entry, exit and melting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using TalviNex.Creature;
using TalviNex.Layered2DSystem;
using TalviNex.Input;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Grabbing;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class IcyRoadArea : MonoBehaviour
    {
        /// <summary>
        /// IsValidCollider accepts a collider only if its tag matches one of these entries.
        /// </summary>
        [NaughtyAttributes.Label("허용되는 태그 목록")]
        [SerializeField] 
        [NaughtyAttributes.Tag] 
        private string[] _allowedTags = { "Untagged", "Player" };

        /// <summary>
        /// Units per second, handed to each mover through Initialize; the mover scales it by
        /// fixedDeltaTime, so 5 at a 0.02 step moves 0.1 per physics step.
        /// </summary>
        [NaughtyAttributes.Label("초당 미끄러질 속도")]
        [SerializeField] private float _slippingSpeed = 5f;
        
        [NaughtyAttributes.Label("사라지는 애니메이션 시간")]
        [SerializeField] private float _fadeOutDuration = 1f;

        [NaughtyAttributes.Label("사라지는 애니메이션 속도 곡선 (Ease)")]
        [SerializeField] private Ease _fadeOutEase = Ease.Linear;

        /// <summary>
        /// Compared with EntityKindIdentifier.ID on sensor entries; a match starts melting.
        /// </summary>
        [NaughtyAttributes.Label("열기 물약의 ID")]
        [SerializeField] private string _heatPotionIdentifier = "HeatPotion";
        
        [field: NaughtyAttributes.Label("빙판이 녹기 전")]
        [field: SerializeField] public UnityEvent Event_OnBeforeMelt { get; private set; }
        
        [field: NaughtyAttributes.Label("빙판이 녹은 후")]
        [field: SerializeField] public UnityEvent Event_OnAfterMelt { get; private set; }
        
        [field: NaughtyAttributes.Label("플레이어 미끄러지기 시작")]
        [field: SerializeField] public UnityEvent Event_PlayerSlipStarted { get; private set; }
        
        [field: NaughtyAttributes.Label("플레이어 미끄러짐이 멈출 때")]
        [field: SerializeField] public UnityEvent Event_PlayerSlipStopped { get; private set; }
        
        [field: NaughtyAttributes.Label("프랍 미끄러지기 시작")]
        [field: SerializeField] public UnityEvent Event_GrabbableSlipStarted { get; private set; }
        
        [field: NaughtyAttributes.Label("프랍 미끄러짐이 멈출 때")]
        [field: SerializeField] public UnityEvent Event_GrabbableSlipStopped { get; private set; }
        
        /// <summary>
        /// When _sensorContainer is set, Awake replaces this with every Collider2D under the
        /// container; otherwise the serialized array is used as is.
        /// </summary>
        [NaughtyAttributes.Label("센서 콜라이더 목록")]
        [NaughtyAttributes.ReadOnly]
        [SerializeField] private Collider2D[] _sensorColliders;
        
        [SerializeField] private Tilemap _icyRoadTilemap;
        [SerializeField] private GameObject _sensorContainer;
        
        /// <summary>
        /// At most one mover per GameObject: added on entry, removed on exit, and emptied entirely
        /// on melt.
        /// </summary>
        private readonly Dictionary<GameObject, IcyRoadMoverBase> _icyRoadMovers = new();
        
        private TriggerChecker _icyRoadTriggerChecker;
        private TriggerChecker[] _sensorTriggerCheckers;
        /// <summary>
        /// Once set, no new movers are created and sensor entries are ignored; nothing in this
        /// class resets it.
        /// </summary>
        private bool _isMelted;

        private void Awake()
        {
            if (_sensorContainer)
            {
                _sensorColliders = _sensorContainer.GetComponentsInChildren<Collider2D>();
            }

            // Reuses an existing relay or adds one, so the tilemap's trigger callbacks reach this
            // component.
            if (!_icyRoadTilemap.TryGetComponent(out _icyRoadTriggerChecker))
            {
                _icyRoadTriggerChecker = _icyRoadTilemap.gameObject.AddComponent<TriggerChecker>();
            }

            // Relays share indices with _sensorColliders.
            _sensorTriggerCheckers = new TriggerChecker[_sensorColliders.Length];
            
            for (var i = 0; i < _sensorColliders.Length; i++)
            {
                var sensorCollider = _sensorColliders[i];
                
                if (!sensorCollider.TryGetComponent(out _sensorTriggerCheckers[i]))
                {
                    var sensor = sensorCollider.gameObject;
                    _sensorTriggerCheckers[i] = sensor.AddComponent<TriggerChecker>();

                    // A static Rigidbody2D is added only when a relay was newly created here and
                    // the sensor has no body; a sensor that already had a relay keeps its setup.
                    if (!sensor.TryGetComponent(out Rigidbody2D rigidbody))
                    {
                        rigidbody = sensor.AddComponent<Rigidbody2D>();
                        rigidbody.bodyType = RigidbodyType2D.Static;
                    }
                }
            }
        }

        private void OnEnable()
        {
            // The null checks skip relays that were destroyed; OnDisable mirrors these
            // subscriptions so a disabled area receives no callbacks.
            if (_icyRoadTriggerChecker)
            {
                _icyRoadTriggerChecker.OnTriggerEntered += IcyRoadTriggerChecker_OnEntered;
                _icyRoadTriggerChecker.OnTriggerExited += IcyRoadTriggerChecker_OnExited;
            }

            foreach (var checker in _sensorTriggerCheckers)
            {
                if (checker)
                {
                    checker.OnTriggerEntered += SensorTriggerChecker_OnEntered;
                }
            }
        }

        private void OnDisable()
        {
            if (_icyRoadTriggerChecker)
            {
                _icyRoadTriggerChecker.OnTriggerEntered -= IcyRoadTriggerChecker_OnEntered;
                _icyRoadTriggerChecker.OnTriggerExited -= IcyRoadTriggerChecker_OnExited;
            }

            foreach (var checker in _sensorTriggerCheckers)
            {
                if (checker)
                {
                    checker.OnTriggerEntered -= SensorTriggerChecker_OnEntered;
                }
            }
        }

        /// <summary>
        /// Destroys the relay components on the tilemap and sensors, including any that existed
        /// before Awake.
        /// </summary>
        private void OnDestroy()
        {
            Event_OnBeforeMelt?.RemoveAllListeners();
            Event_OnAfterMelt?.RemoveAllListeners();

            if (_icyRoadTriggerChecker)
            {
                Destroy(_icyRoadTriggerChecker);
            }

            foreach (var checker in _sensorTriggerCheckers)
            {
                if (checker)
                {
                    Destroy(checker);
                }
            }
        }

        /// <summary>
        /// Gates run in order: not melted, valid collider, not reported by PillarArea as entered,
        /// no mover yet. Only then are the event pair and the mover type chosen.
        /// </summary>
        private void IcyRoadTriggerChecker_OnEntered(Collider2D other)
        {
            if (_isMelted)
            {
                return;
            }

            if (!IsValidCollider(other, out var attachedBody))
            {
                return;
            }

            if (PillarArea.IsEnteredObject(other.gameObject))
            {
                return;
            }

            // A repeated enter for the same object would otherwise create a second mover and make
            // Dictionary.Add throw.
            if (_icyRoadMovers.ContainsKey(other.gameObject))
            {
                return;
            }

            IcyRoadMoverBase icyRoadMover = null;

            // Having a PlayerInputController is what decides the player branch.
            var isPlayer = other.gameObject.TryGetComponent(out PlayerInputController playerController);

            Action slipStarted;
            Action slipStopped;

            if (isPlayer)
            {
                slipStarted = () =>
                {
                    Event_PlayerSlipStarted?.Invoke();
                };

                slipStopped = () =>
                {
                    Event_PlayerSlipStopped?.Invoke();
                };
            }
            else
            {
                slipStarted = () =>
                {
                    Event_GrabbableSlipStarted?.Invoke();
                };

                slipStopped = () =>
                {
                    Event_GrabbableSlipStopped?.Invoke();
                };
            }
            
            if (isPlayer)
            {
                icyRoadMover = IcyRoadMoverBase.Create<PlayerIcyRoadMover>(other.gameObject, slipStarted, slipStopped)
                    .BindTarget(playerController);
            }
            else
            {
                // Other objects get a mover only if they have a GrabbableObject whose IsThrowable
                // is true; anything else leaves icyRoadMover null and is not recorded.
                if (other.gameObject.TryGetComponent(out GrabbableObject grabbableObject) &&
                    grabbableObject.IsThrowable)
                {
                    icyRoadMover = IcyRoadMoverBase.Create<GrabbableObjectIcyRoadMover>(other.gameObject, slipStarted,
                            slipStopped)
                        .BindTarget(grabbableObject);
                }
            }
            
            // Unity's object truthiness; null here means the entering object is not handled.
            if (icyRoadMover)
            {
                icyRoadMover.Initialize(attachedBody, _slippingSpeed);
                _icyRoadMovers.Add(other.gameObject, icyRoadMover);
            }
        }

        /// <summary>
        /// No melted check is needed, since melting empties the dictionary and the lookup then
        /// finds nothing.
        /// </summary>
        private void IcyRoadTriggerChecker_OnExited(Collider2D other)
        {
            if (!IsValidCollider(other, out _))
            {
                return;
            }

            if (_icyRoadMovers.TryGetValue(other.gameObject, out var mover))
            {
                // Clearing IsSlipping before Destroy lets the stopped event fire for an object
                // that was slipping.
                mover.IsSlipping = false;
                Destroy(mover);
                _icyRoadMovers.Remove(other.gameObject);
            }
        }

        private void SensorTriggerChecker_OnEntered(Collider2D other)
        {
            if (_isMelted)
            {
                return;
            }

            if (!IsValidCollider(other, out _))
            {
                return;
            }

            if (other.TryGetComponent(out EntityKindIdentifier identifier) &&
                identifier.ID == _heatPotionIdentifier)
            {
                // The before-melt event fires while movers still exist and before the flag is set.
                Event_OnBeforeMelt?.Invoke();
                _isMelted = true;

                // Setting IsSlipping false raises the stopped events for each mover that was
                // slipping.
                foreach (var (_, mover) in _icyRoadMovers)
                {
                    if (mover)
                    {
                        mover.IsSlipping = false;
                        Destroy(mover);
                    }
                }

                // Cleared after the loop, because removing entries during the foreach would throw.
                _icyRoadMovers.Clear();
                
                // Tweens only the tilemap's colour alpha from its current value to 0 over
                // _fadeOutDuration; the after-melt event fires when the tween completes.
                DOTween.ToAlpha(() => _icyRoadTilemap.color, x => _icyRoadTilemap.color = x, 0f, _fadeOutDuration)
                    .SetEase(_fadeOutEase).OnComplete(() =>
                {
                    Event_OnAfterMelt?.Invoke();
                });
            }
        }


        /// <summary>
        /// Rejects bodies that are missing, on a different layered Z than the tilemap, attached to
        /// a child collider, static, or untagged by _allowedTags. attachedBody is assigned even
        /// when false is returned.
        /// </summary>
        private bool IsValidCollider(Collider2D other, out Rigidbody2D attachedBody)
        {
            attachedBody = other.attachedRigidbody;

            if (!attachedBody)
            {
                return false;
            }
            
            if (!Layered2DPhysics.IsSameZPosition(attachedBody.transform.position.z,
                    _icyRoadTriggerChecker.transform.position.z))
            {
                return false;
            }

            // A collider on a child of the body is rejected, so each body is counted only through
            // colliders on its own GameObject.
            if (attachedBody.gameObject != other.gameObject)
            {
                return false;
            }

            if (attachedBody.bodyType == RigidbodyType2D.Static)
            {
                return false;
            }

            return _allowedTags.Any(tag => other.CompareTag(tag));
        }

        /// <summary>
        /// Forwards Unity's 2D trigger messages as delegates, so one area can listen to colliders
        /// on other GameObjects.
        /// </summary>
        private class TriggerChecker : MonoBehaviour
        {
            public Action<Collider2D> OnTriggerEntered;
            public Action<Collider2D> OnTriggerExited;

            private void OnTriggerEnter2D(Collider2D other)
            {
                OnTriggerEntered?.Invoke(other);
            }

            private void OnTriggerExit2D(Collider2D other)
            {
                OnTriggerExited?.Invoke(other);
            }
        }
    }

    public interface IDisappearObject
    {
        void Disappear();
        void DisappearImmediately();
        /// <summary>
        /// The default implementation is an iterator that ends at once, so waiting on it completes
        /// immediately.
        /// </summary>
        public IEnumerator WaitForDisappear() { yield break; }
    }
}
