/*
 * Runs a pillar that sinks when a player or a grabbable body gets onto its platform, and rises
 * again once nothing is attached. Players reach TriggerEntered through the ground triggers, and
 * grabbable objects reach it through the object triggers. After one fixed step it attaches the
 * body to the moving platform; for the first body it closes the barricades and starts
 * PressTransition. PressTransition frees the bodies and calls RequestRelease, which, like a detach
 * from the platform, starts ReleaseTransition once no body is attached. The static entered-object
 * list is shared by every PillarArea, so each instance skips bodies another one is carrying.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using NaughtyAttributes;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Grabbing;
using TalviNex.Layered2DSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class PillarArea : MonoBehaviour
    {
        /// <summary>
        /// Forwards the 2D trigger events of the object it is added to, passing that object's Z so
        /// the listener can compare layers.
        /// </summary>
        private class TriggerChecker : MonoBehaviour
        {
            public System.Action<Collider2D, float> OnTriggerEntered;
            public System.Action<Collider2D> OnTriggerExited;

            private void OnTriggerEnter2D(Collider2D other)
            {
                OnTriggerEntered?.Invoke(other, transform.position.z);
            }

            private void OnTriggerExit2D(Collider2D other)
            {
                OnTriggerExited?.Invoke(other);
            }
        }

        /// <summary>
        /// Y offset added to both origin Y values to get the pressed position, so its sign picks
        /// the direction of travel.
        /// </summary>
        [SerializeField, Label("이동할 Y 거리")] private float _moveDistance;
        [SerializeField, Label("기둥 움직이는데 걸리는 시간")] private float _pillarMoveDuration = 1f;
        [SerializeField, Label("기둥 움직이는 애니메이션의 Ease")] private Ease _pillarMoveEase = Ease.Linear;
        /// <summary>
        /// How far in Y the platform must travel from where RestoreTransitionRestriction began
        /// before its Z changes. With the default 0.8 and a start at y 5, a downward move triggers
        /// it once y reaches 4.2.
        /// </summary>
        [SerializeField, Label("중간 Z 좌표 변경 거리")] private float _medianZChangeDistance = 0.8f;
        /// <summary>
        /// Z the platform takes when fully pressed; one less than this is used partway through the
        /// move.
        /// </summary>
        [SerializeField, Label("도착 Z 좌표")] private float _destinationPositionZ;
        [SerializeField, Label("몸통 충돌체")] private Collider2D _bodyObstacle;
        [SerializeField] private PillarArrow _upArrow;
        [SerializeField] private PillarArrow _downArrow;
        [SerializeField] private Barricade[] _barricades;
        [SerializeField] private MovingPlatformArea _movingPlatformArea;
        [SerializeField] private Collider2D _platformTrigger;
        /// <summary>
        /// Running PressTransition or ReleaseTransition; the earlier one is stopped before a new
        /// one is stored here.
        /// </summary>
        private Coroutine _platformTransitionCoroutine;
        [SerializeField] private Transform _platformVisualTransform;
        [SerializeField] private Collider2D _upperGroundTrigger;
        [SerializeField] private Collider2D _lowerGroundTrigger;
        [SerializeField] private GrabbableObjectTrigger _upperGrabbableObjectTrigger;
        [SerializeField] private GrabbableObjectTrigger _lowerGrabbableObjectTrigger;
        [SerializeField] private Transform _sortingGroupContainer;
        [SerializeField, Label("올라가는 것이 시작될 때")] private UnityEvent<PillarArea> _onGoingUpStarted;
        [SerializeField, Label("올라가는 것이 끝날 때")] private UnityEvent<PillarArea> _onGoingUpStopped;
        [SerializeField, Label("내려가는 것이 시작될 때")] private UnityEvent<PillarArea> _onGoingDownStarted;
        [SerializeField, Label("내려가는 것이 끝날 때")] private UnityEvent<PillarArea> _onGoingDownStopped;
        private TriggerChecker _upperGroundTriggerChecker;
        private TriggerChecker _lowerGroundTriggerChecker;
        /// <summary>
        /// Colliders of the bodies this pillar carries; they are disabled during the first part of
        /// the move and re-enabled on release.
        /// </summary>
        private readonly List<Collider2D> _enteredColliders = new List<Collider2D>();
        /// <summary>
        /// Static, so one list serves every PillarArea; TriggerEntered skips any GameObject in it,
        /// whichever pillar added it.
        /// </summary>
        private static readonly List<GameObject> _alreadyEnteredObjects = new List<GameObject>();
        private Scene _playerScene;
        /// <summary>
        /// Sampled in OnEnable; OnDisable puts the platform back here, and both Transition targets
        /// are measured from it.
        /// </summary>
        private Vector3 _movingPlatformAreaOriginPosition;
        private Vector3 _platformVisualTransformOriginPosition;
        /// <summary>
        /// True while this pillar holds a pause on StarSeaCavePuzzlePauseManager;
        /// ReleaseEnteredBodies resumes it once and clears the flag.
        /// </summary>
        private bool _hasPlayer;
        /// <summary>
        /// True from the end of PressTransition until RequestRelease. While set, arriving players
        /// do not pause the puzzle and new bodies are not snapped onto the platform trigger.
        /// </summary>
        private bool _isPressed;

        /// <summary>
        /// Reuses a TriggerChecker already on each ground trigger or adds one. The lower triggers
        /// start off and are only switched on while the pillar is pressed.
        /// </summary>
        private void Awake()
        {
            if (_upperGroundTrigger.TryGetComponent(out _upperGroundTriggerChecker) == false)
            {
                _upperGroundTriggerChecker = _upperGroundTrigger.gameObject.AddComponent<TriggerChecker>();
            }
            
            if (_lowerGroundTrigger.TryGetComponent(out _lowerGroundTriggerChecker) == false)
            {
                _lowerGroundTriggerChecker = _lowerGroundTrigger.gameObject.AddComponent<TriggerChecker>();
            }
            
            _lowerGroundTrigger.gameObject.SetActive(false);
            _lowerGrabbableObjectTrigger.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            // Clearing here empties the shared list for every pillar, not just this one.
            _alreadyEnteredObjects.Clear();
            // Origins are taken each time the component is enabled, so both moves stay relative to
            // where the platform sits now.
            _movingPlatformAreaOriginPosition = _movingPlatformArea.transform.position;
            _platformVisualTransformOriginPosition = _platformVisualTransform.position;

            _upperGrabbableObjectTrigger.Event_OnObjectLand.AddListener(UpperGrabbableObjectTrigger_OnObjectLand);
            _upperGrabbableObjectTrigger.Event_OnObjectEnter.AddListener(UpperGrabbableObjectTrigger_OnObjectEnter);
            _lowerGrabbableObjectTrigger.Event_OnObjectLand.AddListener(LowerGrabbableObjectTrigger_OnObjectLand);
            _lowerGrabbableObjectTrigger.Event_OnObjectEnter.AddListener(LowerGrabbableObjectTrigger_OnObjectEnter);

            _upArrow.Deactivate();
            _downArrow.Deactivate();
            _upperGroundTriggerChecker.OnTriggerEntered += TriggerChecker_Entered;
            _lowerGroundTriggerChecker.OnTriggerEntered += TriggerChecker_Entered;
            _movingPlatformArea.OnDetached += MovingPlatformArea_Detached;
        }

        /// <summary>
        /// Returns the pillar to idle: unhooks events, stops any transition, frees carried bodies
        /// and the pause, snaps platform and visual back to their origins, and opens the
        /// barricades.
        /// </summary>
        private void OnDisable()
        {
            _upperGrabbableObjectTrigger.Event_OnObjectLand.RemoveListener(UpperGrabbableObjectTrigger_OnObjectLand);
            _upperGrabbableObjectTrigger.Event_OnObjectEnter.RemoveListener(UpperGrabbableObjectTrigger_OnObjectEnter);
            _lowerGrabbableObjectTrigger.Event_OnObjectLand.RemoveListener(LowerGrabbableObjectTrigger_OnObjectLand);
            _lowerGrabbableObjectTrigger.Event_OnObjectEnter.RemoveListener(LowerGrabbableObjectTrigger_OnObjectEnter);
            _upperGroundTriggerChecker.OnTriggerEntered -= TriggerChecker_Entered;
            _lowerGroundTriggerChecker.OnTriggerEntered -= TriggerChecker_Entered;
            _movingPlatformArea.OnDetached -= MovingPlatformArea_Detached;

            if (_platformTransitionCoroutine != null)
            {
                StopCoroutine(_platformTransitionCoroutine);
                _platformTransitionCoroutine = null;
            }

            _isPressed = false;
            ReleaseEnteredBodies();
            
            // Tweens are killed first; otherwise they would keep writing positions after the reset
            // below.
            _platformVisualTransform.DOKill();
            _movingPlatformArea.Rigidbody.DOKill();
            _movingPlatformArea.transform.position = _movingPlatformAreaOriginPosition;
            _platformVisualTransform.position = _platformVisualTransformOriginPosition;

            foreach (var barricade in _barricades)
            {
                barricade.Open();
            }
        }

        /// <summary>
        /// Checkers are destroyed whether Awake found them or added them.
        /// </summary>
        private void OnDestroy()
        {
            if (_upperGroundTriggerChecker)
            {
                Destroy(_upperGroundTriggerChecker);
            }
            
            if (_lowerGroundTriggerChecker)
            {
                Destroy(_lowerGroundTriggerChecker);
            }
        }

        /// <summary>
        /// Reports whether any PillarArea is currently carrying this object.
        /// </summary>
        public static bool IsEnteredObject(GameObject other)
        {
            return _alreadyEnteredObjects.Contains(other);
        }

        private void UpperGrabbableObjectTrigger_OnObjectEnter(GrabbableObject grabbableObject)
        {
            GrabbableObjectTrigger_OnObjectEnter(grabbableObject, _upperGrabbableObjectTrigger);
        }
        
        private void LowerGrabbableObjectTrigger_OnObjectEnter(GrabbableObject grabbableObject)
        {
            GrabbableObjectTrigger_OnObjectEnter(grabbableObject, _lowerGrabbableObjectTrigger);
        }
        
        private void UpperGrabbableObjectTrigger_OnObjectLand(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            GrabbableObjectTrigger_OnObjectLand(objectGrabber, grabbableObject, _upperGrabbableObjectTrigger);
        }

        private void LowerGrabbableObjectTrigger_OnObjectLand(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            GrabbableObjectTrigger_OnObjectLand(objectGrabber, grabbableObject, _lowerGrabbableObjectTrigger);
        }
        
        /// <summary>
        /// Skips objects on another Z layer and ones still in flight. The landing path below has no
        /// flying check, so a thrown object is taken when it lands.
        /// </summary>
        private void GrabbableObjectTrigger_OnObjectEnter(GrabbableObject grabbableObject, GrabbableObjectTrigger grabbableObjectTrigger)
        {
            if (Layered2DPhysics.IsSameZPosition(grabbableObjectTrigger.transform.position.z, grabbableObject.transform.position.z) == false)
            {
                return;
            }
            
            if (grabbableObject.IsFlying)
            {
                return;
            }
            
            TriggerEntered(grabbableObject.ObstacleCollider);
        }
        
        private void GrabbableObjectTrigger_OnObjectLand(ObjectGrabber objectGrabber, GrabbableObject grabbableObject, GrabbableObjectTrigger grabbableObjectTrigger)
        {
            if (Layered2DPhysics.IsSameZPosition(grabbableObjectTrigger.transform.position.z, grabbableObject.transform.position.z) == false)
            {
                return;
            }
            
            TriggerEntered(grabbableObject.ObstacleCollider);
        }

        /// <summary>
        /// Uses the rigidbody's transform for Z when there is one, since the collider may sit on a
        /// child. Only Player-tagged colliders on the trigger's Z layer get through.
        /// </summary>
        private void TriggerChecker_Entered(Collider2D other, float triggerZ)
        {
            var otherRigidbody = other.attachedRigidbody;
            var otherTransform = otherRigidbody ? otherRigidbody.transform : other.transform;

            if (Layered2DPhysics.IsSameZPosition(otherTransform.position.z, triggerZ) == false || other.CompareTag("Player") == false)
            {
                return;
            }
            
            TriggerEntered(other);
        }

        /// <summary>
        /// Only solid colliders on the same GameObject as their rigidbody are handled, so each body
        /// enters through its root collider only.
        /// </summary>
        private void TriggerEntered(Collider2D other)
        {
            if (other.isTrigger)
            {
                return;
            }

            if (!other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject)
            {
                return;
            }
            
            // Disables every carried collider, then polls each fixed step until the platform has
            // moved at least _medianZChangeDistance in Y from its starting position. It then moves
            // the platform to _destinationPositionZ - 1 and waits 0.2 seconds. Bodies now held by
            // a grabber are dropped from tracking; all others get their colliders back.
            IEnumerator RestoreTransitionRestriction()
            {
                var movingPlatformAreaTransform = _movingPlatformArea.transform;
                var originPosition = movingPlatformAreaTransform.position;

                foreach (var enteredCollider in _enteredColliders)
                {
                    enteredCollider.enabled = false;
                }

                while (true)
                {
                    if (Mathf.Abs(originPosition.y - movingPlatformAreaTransform.position.y) >= _medianZChangeDistance)
                    {
                        SetTransformPositionZ(_movingPlatformArea.transform, _destinationPositionZ - 1);
                        
                        yield return new WaitForSeconds(0.2f);

                        // Walks backwards so RemoveAt does not skip the following entry.
                        for (int i = _enteredColliders.Count - 1; i >= 0; i--)
                        {
                            var enteredCollider = _enteredColliders[i];
                            
                            if (enteredCollider.TryGetComponent(out GrabbableObject grabbableObject) && grabbableObject.Grabber)
                            {
                                _enteredColliders.RemoveAt(i);
                                _alreadyEnteredObjects.Remove(enteredCollider.gameObject);
                            }
                            else
                            {
                                enteredCollider.enabled = true;
                            }
                        }
                        break;
                    }
                    
                    yield return new WaitForFixedUpdate();
                }
            }
            
            // Bodies already on the platform, or carried by any pillar, are ignored.
            if (_movingPlatformArea.IsAttached(other) || _alreadyEnteredObjects.Contains(other.gameObject))
            {
                return;
            }
            
            if (other.TryGetComponent(out GrabbableObject grabbableObject) && grabbableObject.Grabber)
            {
                return;
            }

            // The work runs one fixed step later, so Transition repeats these checks after the
            // wait.
            StartCoroutine(Transition());

            IEnumerator Transition()
            {
                // Count taken before this body attaches. Zero means this body found the platform
                // empty and starts the press.
                var originAttachedBodyCount = _movingPlatformArea.AttachedBodyCount;
                yield return new WaitForFixedUpdate();

                // 코루틴을 시작하고 난 이후에, 이미 동일한 triggerEnter가 호출되었다면, 이를 중지합니다.
                if (_movingPlatformArea.IsAttached(other) || _alreadyEnteredObjects.Contains(other.gameObject))
                {
                    yield break;
                }
                
                // 코루틴을 시작하고 난 이후에, grabbableObject의 Grabber가 있어도, 이를 중지합니다.
                if (grabbableObject && grabbableObject.Grabber)
                {
                    yield break;
                }

                // A player arriving at an idle pillar pauses the puzzle and is asked to dismount
                // if it is driving a vehicle.
                if (!_isPressed && other.CompareTag("Player"))
                {
                    _hasPlayer = true;

                    // 말을 타고 왔다면 말에서 내리도록 도와줍니다.
                    if (_hasPlayer)
                    {
                        StarSeaCavePuzzlePauseManager.Pause(this);

                        var vehicleDriver = PlayerCharacterFinder.GetComponentOfPC<VehicleDriver>();
                        if (vehicleDriver)
                        {
                            vehicleDriver.RequestDismount(true);
                        }
                    }
                }
                
                // Icy-road movement is stopped and its component removed so the body rides the
                // platform instead of sliding.
                if (other.TryGetComponent(out IcyRoadMoverBase icyRoadMoverBase))
                {
                    icyRoadMoverBase.IsSlipping = false;
                    Destroy(icyRoadMoverBase);
                }
                
                _movingPlatformArea.Attach(other);
                _alreadyEnteredObjects.Add(other.gameObject);
                _enteredColliders.Add(other);
                // The body takes the platform's Z so both share a layer.
                SetTransformPositionZ(other.transform, _movingPlatformArea.transform.position.z);

                // Before the pillar is pressed, the body is snapped onto the platform trigger's
                // position.
                if (!_isPressed)
                {
                    other.transform.position = _platformTrigger.transform.position;
                }

                yield return new WaitForFixedUpdate();

                // Only the first body starts the press. Later bodies stay attached but are dropped
                // from both tracking lists at once.
                if (originAttachedBodyCount == 0)
                {
                    foreach (var barricade in _barricades)
                    {
                        barricade.Close();
                    }

                    StartCoroutine(RestoreTransitionRestriction());
                    _downArrow.Activate();
                    _bodyObstacle.enabled = false;
                    // Keeps attached bodies from leaving the platform while it moves down; cleared
                    // when PressTransition ends.
                    _movingPlatformArea.RestrictEscape = true;

                    if (_platformTransitionCoroutine != null)
                    {
                        StopCoroutine(_platformTransitionCoroutine);
                    }

                    _platformTransitionCoroutine = StartCoroutine(PressTransition(other));
                }
                else
                {
                    _alreadyEnteredObjects.Remove(other.gameObject);
                    _enteredColliders.Remove(other);
                }
            }
        }

        /// <summary>
        /// Any body detaching may let the pillar rise; RequestRelease decides.
        /// </summary>
        private void MovingPlatformArea_Detached(Rigidbody2D otherRigidbody, Collider2D otherCollider)
        {
            RequestRelease();
        }

        /// <summary>
        /// Turns the entered bodies' colliders back on, stops tracking them and lifts the pause a
        /// player on the pillar holds.
        /// </summary>
        private void ReleaseEnteredBodies()
        {
            foreach (var enteredCollider in _enteredColliders)
            {
                enteredCollider.enabled = true;
                _alreadyEnteredObjects.Remove(enteredCollider.gameObject);
            }
            _enteredColliders.Clear();

            if (_hasPlayer)
            {
                _hasPlayer = false;
                StarSeaCavePuzzlePauseManager.Resume(this);
            }
        }

        /// <summary>
        /// Moves the platform and its visual to origin Y plus _moveDistance, sets the final Z,
        /// marks the pillar pressed and enables the lower triggers. It then releases the carried
        /// bodies and calls RequestRelease, which starts the rise at once if nothing is still
        /// attached.
        /// </summary>
        private IEnumerator PressTransition(Collider2D other)
        {
            _onGoingDownStarted?.Invoke(this);

            yield return Transition(_movingPlatformAreaOriginPosition.y + _moveDistance, _platformVisualTransformOriginPosition.y + _moveDistance);
            SetTransformPositionZ(_movingPlatformArea.transform, _destinationPositionZ);
            _onGoingDownStopped?.Invoke(this);
            _isPressed = true;
            _lowerGroundTrigger.gameObject.SetActive(true);
            _lowerGrabbableObjectTrigger.gameObject.SetActive(true);
            _downArrow.Deactivate();
            _movingPlatformArea.RestrictEscape = false;
            
            ReleaseEnteredBodies();

            RequestRelease();
        }

        /// <summary>
        /// Tweens both the platform and its visual back to origin Y, then turns off the up arrow
        /// and opens the barricades.
        /// </summary>
        private IEnumerator ReleaseTransition()
        {
            _onGoingUpStarted?.Invoke(this);
            yield return Transition(_movingPlatformAreaOriginPosition.y, _platformVisualTransformOriginPosition.y);
            _onGoingUpStopped?.Invoke(this);
            _upArrow.Deactivate();
            
            foreach (var barricade in _barricades)
            {
                barricade.Open();
            }
        }

        /// <summary>
        /// Kills running tweens on both targets so a new move replaces an old one. The visual tween
        /// runs on normal update and the rigidbody tween on fixed update. Only the rigidbody tween
        /// is awaited, plus one more fixed step. Example: origin y 3 with _moveDistance -2 sends
        /// both to y 1 over _pillarMoveDuration.
        /// </summary>
        private IEnumerator Transition(float movingPlatformAreaEndValue, float platformVisualTransformEndValue)
        {
            _platformVisualTransform.DOKill();
            _movingPlatformArea.Rigidbody.DOKill();

            _platformVisualTransform.DOMoveY(platformVisualTransformEndValue, _pillarMoveDuration)
                .SetEase(_pillarMoveEase);

            yield return _movingPlatformArea.Rigidbody.DOMoveY(movingPlatformAreaEndValue, _pillarMoveDuration)
                .SetEase(_pillarMoveEase)
                .SetUpdate(UpdateType.Fixed)
                .WaitForCompletion();

            yield return new WaitForFixedUpdate();
        }

        private void SetTransformPositionZ(Transform otherTransform, float positionZ)
        {
            var position = otherTransform.position;
            position.z = positionZ;
            otherTransform.position = position;
        }

        /// <summary>
        /// Acts only when the pillar is pressed and nothing is attached. It restores origin Z,
        /// disables the lower triggers, shows the up arrow and re-enables the body obstacle before
        /// starting the rise.
        /// </summary>
        private void RequestRelease()
        {
            if (_movingPlatformArea.AttachedBodyCount == 0 && _isPressed)
            {
                SetTransformPositionZ(_movingPlatformArea.transform, _movingPlatformAreaOriginPosition.z);
                _isPressed = false;
                _lowerGroundTrigger.gameObject.SetActive(false);
                _lowerGrabbableObjectTrigger.gameObject.SetActive(false);
                _upArrow.Activate();
                _bodyObstacle.enabled = true;
                
                if (_platformTransitionCoroutine != null)
                {
                    StopCoroutine(_platformTransitionCoroutine);
                }

                // Coroutines cannot start on an inactive GameObject, so the rise is skipped there;
                // OnDisable resets positions in that case.
                if (gameObject.activeInHierarchy)
                {
                    _platformTransitionCoroutine = StartCoroutine(ReleaseTransition());
                }
            }
        }
    }
}
