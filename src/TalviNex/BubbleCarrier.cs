/*
 * Carries the player character along a fixed path on a moving-platform bubble, then pops or hands
 * off to a level transition. Initialize stores the options and either shows the bubble at once
 * (Manual) or waits for its activation animation before arming the trigger and a timeout. When
 * something attaches, the timeout is cancelled and Carry suspends the rider's collider, swimming,
 * VFX, terrain and wall-climbing handling. It then tweens the platform along the path, restores
 * those parts, and detaches the rider. Gameplay is paused under one PauseResumeExecuteInfo from
 * the start of the carry until the final pop or transition routine has finished.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using TalviNex.Core.Animation;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Core.WallClimbing;
using TalviNex.EntityEnvironmentVFX.ShaderController.Entity;
using TalviNex.Grabbing;
using TalviNex.Terrain;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class BubbleCarrier : MonoBehaviour
    {
        [SerializeField]
        private MovingPlatformArea _movingPlatformArea;

        [SerializeField]
        private Collider2D _platformTrigger;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Transform _snapPositionTarget;

        /// <summary>
        /// Backing list for OnPopped, so listeners set in the inspector and listeners added in code
        /// share one UnityEvent.
        /// </summary>
        [SerializeField]
        private UnityEvent<BubbleCarrier> _onPopped;

        [SerializeField]
        private UnityEvent<BubbleCarrier> _onTimeout;

        /// <summary>
        /// Raised from Pop after the disappear animation ends, just before the object is destroyed.
        /// </summary>
        public event UnityAction<BubbleCarrier> OnPopped
        {
            add => _onPopped.AddListener(value);
            remove => _onPopped.RemoveListener(value);
        }

        /// <summary>
        /// Raised only by the timeout in WaitForPop, and always before the pop animation starts.
        /// </summary>
        public event UnityAction<BubbleCarrier> OnTimeout
        {
            add => _onTimeout.AddListener(value);
            remove => _onTimeout.RemoveListener(value);
        }

        /// <summary>
        /// Plain delegate with no inspector list; it is invoked only when the request source is
        /// SpecialBubbleCircle.
        /// </summary>
        private Action<BubbleCarrier> _requestGameLevelTransition;

        public event Action<BubbleCarrier> RequestGameLevelTransition
        {
            add => _requestGameLevelTransition += value;
            remove => _requestGameLevelTransition -= value;
        }

        /// <summary>
        /// Parameter hashes are computed once per instance so SetFloat and SetTrigger avoid string
        /// lookups.
        /// </summary>
        private readonly int _speedHash = Animator.StringToHash("Speed");
        private readonly int _disappearHash = Animator.StringToHash("Disappear");

        /// <summary>
        /// These fields stay unset until Initialize copies them from the options, so Carry and
        /// WaitForPop rely on Initialize running first.
        /// </summary>
        private float _timeoutDelay;
        private float _carrySpeed;
        private Ease _carryEase;
        private Vector3[] _path;
        private ClimbingArea _destinationClimbingArea;
        private RequestSource _requestSource;

        private Coroutine _waitForPopCoroutine;

        private void OnEnable()
        {
            _movingPlatformArea.OnAttached += MovingPlatformArea_OnAttached;
        }

        /// <summary>
        /// Stops a pending timeout so a disabled bubble cannot pop itself later.
        /// </summary>
        private void OnDisable()
        {
            _movingPlatformArea.OnAttached -= MovingPlatformArea_OnAttached;

            if (_waitForPopCoroutine != null)
            {
                StopCoroutine(_waitForPopCoroutine);
                _waitForPopCoroutine = null;
            }
        }

        /// <summary>
        /// Unlike the trigger-driven route, this attaches the player character directly, which
        /// raises OnAttached and starts Carry right away.
        /// </summary>
        public void CarryManually(BubbleCarrierOptions bubbleCarrierOptions)
        {
            Initialize(bubbleCarrierOptions);

            Collider2D playerCollider = PlayerCharacterFinder.GetComponentOfPC<Collider2D>();
            _movingPlatformArea.Attach(playerCollider);
        }

        internal void Initialize(BubbleCarrierOptions bubbleCarrierOptions)
        {
            // The options' activation speed scales the whole animator through the Speed parameter.
            _animator.SetFloat(_speedHash, bubbleCarrierOptions._bubbleActivateAnimationSpeed);

            _carrySpeed = bubbleCarrierOptions._carrySpeed;
            _carryEase = bubbleCarrierOptions._carryEase;
            _path = bubbleCarrierOptions._path;
            _requestSource = bubbleCarrierOptions._requestSource;
            _timeoutDelay = bubbleCarrierOptions.TimeoutDelay;
            _destinationClimbingArea = bubbleCarrierOptions.DestinationClimbingArea;

            // Manual carriers skip the activation animation and the timeout, so they never pop by
            // themselves before being ridden.
            if (_requestSource == RequestSource.Manual)
            {
                ActivateImmediately();
            }
            else
            {
                StartCoroutine(WaitForActivate());
            }

            return;

            void ActivateImmediately()
            {
                _animator.Play("Idle");
                _platformTrigger.enabled = true;
            }
        }

        /// <summary>
        /// Runs for each attachment reported by the moving platform area.
        /// </summary>
        private void MovingPlatformArea_OnAttached(Rigidbody2D otherRigidbody, Collider2D otherCollider)
        {
            // Snapping the rider to the target keeps it at the same spot in the bubble no matter
            // where it touched the trigger.
            otherRigidbody.position = _snapPositionTarget.position;

            // A ridden bubble must not time out mid-carry, so the pending pop is cancelled first.
            if (_waitForPopCoroutine != null)
            {
                StopCoroutine(_waitForPopCoroutine);
                _waitForPopCoroutine = null;
            }

            StartCoroutine(Carry(otherRigidbody, otherCollider));
        }

        private IEnumerator Carry(Rigidbody2D otherRigidbody, Collider2D otherCollider)
        {
            // The same info object has to be passed to Resume at the end so the matching pause is
            // lifted.
            PauseResumeExecuteInfo pauseResumeExecuteInfo = new(this);
            const PauseType pauseType = PauseType.LevelCoroutineEvent | PauseType.Pause;
            PauseController.Pause(pauseType, pauseResumeExecuteInfo);

            CloseBasicUIs();

            // The rider's own collider is off for the whole trip so it cannot collide with terrain
            // along the path.
            otherCollider.enabled = false;

            Transform rootTransform = FindRootTransform(otherRigidbody);
            // The swimmer collider is found by tag among all child colliders; it is re-enabled
            // afterwards only if it was enabled before.
            Collider2D swimmer = rootTransform.GetComponentsInChildren<Collider2D>().FirstOrDefault(x => x.CompareTag("Swimmer"));
            bool shouldReapplySwimmerWhenFinished = swimmer && swimmer.enabled;
            if (shouldReapplySwimmerWhenFinished)
            {
                swimmer.enabled = false;
            }

            EntityVFXController entityVFXController = rootTransform.GetComponentInChildren<EntityVFXController>();
            // Each VFX flag is captured before switching off, so ApplyEntityVFX(true) restores
            // only the effects that were on.
            bool useFogFragment = entityVFXController && entityVFXController.ApplyFogFragment;
            bool useLightingFragment = entityVFXController && entityVFXController.ApplyLightingFragment;
            bool useTallGrassFragment = entityVFXController && entityVFXController.ApplyTallGrassFragment;
            bool useWaterDepthFragment = entityVFXController && entityVFXController.ApplyWaterDepthFragment;
            bool useWaterDepthVertex = entityVFXController && entityVFXController.ApplyWaterDepthVertex;

            ApplyEntityVFX(false);

            TerrainFeatureHandler terrainFeatureHandler = rootTransform.GetComponentInChildren<TerrainFeatureHandler>();
            if (terrainFeatureHandler)
            {
                terrainFeatureHandler.enabled = false;
            }

            WaitForFixedUpdate waitForFixedUpdate = new();
            // One physics step passes with the collider disabled before input, grabbing, vehicle
            // and climbing are shut down.
            yield return waitForFixedUpdate;

            CancelHoldInput();
            ReleaseObject();
            StopVehicle();

            NewWallClimber wallClimber = rootTransform.GetComponentInChildren<NewWallClimber>();
            DisableWallClimber();

            if (_movingPlatformArea && _movingPlatformArea.Rigidbody)
            {
                // With SetSpeedBased the second argument is a speed, not a duration: a path 10
                // units long at speed 5 takes 2 seconds, run in the fixed update.
                yield return _movingPlatformArea.Rigidbody.DOPath(_path.Select(x => (Vector2)x).ToArray(), _carrySpeed, PathType.Linear)
                    .SetEase(_carryEase)
                    .SetSpeedBased()
                    .SetUpdate(UpdateType.Fixed)
                    .OnWaypointChange(CorrectZ)
                    .WaitForCompletion();
            }
            else
            {
                // Without a usable platform the rider is moved straight to the last path point
                // instead.
                Vector3 destination = _path.LastOrDefault();
                rootTransform.position = destination;
                Debug.LogError("[BubbleCarrier] 움직이는 플랫폼을 사용할 수 없어서 순간 이동했습니다.", this);
            }

            // Re-enabling the climber here lets it start climbing the destination area as soon as
            // the ride ends.
            EnableWallClimber();

            // Another physics step passes before the collider and swimmer come back, so they are
            // enabled at the final position.
            yield return waitForFixedUpdate;

            otherCollider.enabled = true;

            if (shouldReapplySwimmerWhenFinished)
            {
                swimmer.enabled = true;
            }

            ApplyEntityVFX(true);

            if (terrainFeatureHandler)
            {
                terrainFeatureHandler.enabled = true;
            }

            if (_movingPlatformArea)
            {
                _movingPlatformArea.Detach(otherRigidbody);
            }

            // Special circles end with a level transition request; every other source ends with
            // the normal pop.
            if (_requestSource == RequestSource.SpecialBubbleCircle)
            {
                yield return RequestTransition();
            }
            else
            {
                yield return Pop();
            }

            // The pause is lifted only after the nested pop or transition routine has finished.
            PauseController.Resume(pauseType, pauseResumeExecuteInfo);

            yield break;

            void CancelHoldInput()
            {
                HoldingItemInputController holdingItemInputController = rootTransform.GetComponentInChildren<HoldingItemInputController>();
                if (holdingItemInputController)
                {
                    holdingItemInputController.CancelHold();
                }
            }

            void ReleaseObject()
            {
                ObjectGrabber objectGrabber = rootTransform.GetComponentInChildren<ObjectGrabber>();
                if (objectGrabber && objectGrabber.IsGrabbing)
                {
                    objectGrabber.ForceRelease(out _);
                }
            }

            void StopVehicle()
            {
                VehicleController vehicleController = rootTransform.GetComponentInChildren<VehicleController>();
                if (vehicleController)
                {
                    vehicleController.Vehicle?.Stop();
                }
            }

            void DisableWallClimber()
            {
                if (wallClimber)
                {
                    wallClimber.enabled = false;
                }
            }

            void EnableWallClimber()
            {
                if (wallClimber)
                {
                    wallClimber.enabled = true;
                    if (_destinationClimbingArea)
                    {
                        wallClimber.StartClimb(_destinationClimbingArea);
                    }
                }
            }

            void ApplyEntityVFX(bool apply)
            {
                if (useFogFragment)
                {
                    entityVFXController.ApplyFogFragment = apply;
                }

                if (useLightingFragment)
                {
                    entityVFXController.ApplyLightingFragment = apply;
                }

                if (useTallGrassFragment)
                {
                    entityVFXController.ApplyTallGrassFragment = apply;
                }

                if (useWaterDepthFragment)
                {
                    entityVFXController.ApplyWaterDepthFragment = apply;
                }

                if (useWaterDepthVertex)
                {
                    entityVFXController.ApplyWaterDepthVertex = apply;
                }
            }

            // Called by DOTween on each waypoint change; if waypoint 2 has z = -1 and the platform
            // sits at z = 0, its z becomes -1.
            void CorrectZ(int waypointIndex)
            {
                // Any exception here is logged and swallowed so a failing callback does not break
                // the running tween.
                try
                {
                    // Indices outside the path are ignored rather than thrown.
                    if (waypointIndex < 0 || waypointIndex >= _path.Length)
                    {
                        return;
                    }

                    if (!_movingPlatformArea || !_movingPlatformArea.transform)
                    {
                        Debug.LogError("[BubbleCarrier] 움직이는 플랫폼이 유효하지 않아서 Z값 보정을 건너뜁니다.", this);
                        return;
                    }

                    Vector3 destination = _path[waypointIndex];
                    if (!Mathf.Approximately(_movingPlatformArea.transform.position.z, destination.z))
                    {
                        Vector3 position = _movingPlatformArea.transform.position;
                        position.z = destination.z;
                        _movingPlatformArea.transform.position = position;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        /// <summary>
        /// Falls back to the rigidbody's own transform when FindObjectParent returns nothing.
        /// </summary>
        private Transform FindRootTransform(Rigidbody2D otherRigidbody)
        {
            Transform t = otherRigidbody.transform;
            Transform parent = t.FindObjectParent();
            return parent ? parent : t;
        }

        /// <summary>
        /// The trigger is armed only after the activation animation, so nothing can attach during
        /// it.
        /// </summary>
        private IEnumerator WaitForActivate()
        {
            yield return _animator.WaitForCompletion("Activate");
            _platformTrigger.enabled = true;

            _waitForPopCoroutine = StartCoroutine(WaitForPop());
        }

        /// <summary>
        /// After _timeoutDelay seconds without an attachment the bubble raises OnTimeout and pops.
        /// </summary>
        private IEnumerator WaitForPop()
        {
            yield return new WaitForSeconds(_timeoutDelay);

            _onTimeout?.Invoke(this);
            StartCoroutine(Pop());
        }

        private IEnumerator Pop()
        {
            // Disabling the trigger first prevents a new attachment during the disappear
            // animation.
            _platformTrigger.enabled = false;

            _animator.SetTrigger(_disappearHash);
            yield return _animator.WaitForCompletion("Disappear");

            _onPopped?.Invoke(this);

            Destroy(gameObject);
        }

        /// <summary>
        /// Closes the default UI and the HUD roots, skipping either one that is not found.
        /// </summary>
        internal static void CloseBasicUIs()
        {
            RootUI ui = UIManager.GetRootUI("DefaultUI");
            RootUI hud = UIManager.GetRootUI("HUD");

            if (ui)
            {
                ui.Close();
            }

            if (hud)
            {
                hud.Close();
            }
        }

        /// <summary>
        /// Chosen through the options; it decides the activation path in Initialize and the ending
        /// of Carry.
        /// </summary>
        public enum RequestSource
        {
            BubbleCircle,
            SpecialBubbleCircle,
            Manual
        }

        /// <summary>
        /// After the request the object lives one more second before it is destroyed, with the
        /// trigger already disabled.
        /// </summary>
        private IEnumerator RequestTransition()
        {
            _platformTrigger.enabled = false;
            _requestGameLevelTransition?.Invoke(this);

            yield return new WaitForSeconds(1F);

            Destroy(gameObject);
        }
    }
}
