/*
 * Runs a throwable bottle that may carry a mana flame. The grabbable object's throw and land
 * events decide what happens to it. Landing off water breaks the bottle and, if it is full,
 * releases a new ManaFlameController that jumps along the throw direction. Landing on water
 * enables water depth shading, plays a dive tween on the VFX controller's MinimumY, and lets
 * FixedUpdate drift the bottle along random Seeker paths. An empty bottle takes in a flame dropped
 * on its snapper. UpdateFloatingState is the single place that flips the rigidbody type and the
 * water surface effect; it runs each physics step, on collisions and on a water landing.
 */
using System;
using System.Linq;
using DG.Tweening;
using Pathfinding;
using TalviNex.EntityEnvironmentVFX.ShaderController.Entity;
using TalviNex.Grabbing;
using TalviNex.Puzzles.StarSeaCave;
using TalviNex.Terrain;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace TalviNex
{
    public class ManaFlameBottleController : MonoBehaviour, IDisappearObject, IManaFlameProp
    {
        // SERIALIZED FIELDS
        [SerializeField]
        [NaughtyAttributes.Label("마력 불꽃 초기 존재 여부")]
        private bool _hasInitialFlame;
        /// <summary>
        /// Z rotation in degrees for the break effect; the sign of the throw's horizontal direction
        /// mirrors it (see SpawnBottleBreakFXWithManaFlame).
        /// </summary>
        [SerializeField]
        [NaughtyAttributes.Label("병이 깨질 때 나오는 파티클 각도")]
        [Range(0f, 90f)]
        private float _particleAngle;
        /// <summary>
        /// Radius around the current waypoint inside which GetToNextWaypoint counts that waypoint
        /// as reached.
        /// </summary>
        [SerializeField]
        [NaughtyAttributes.Label("다음 Waypoint까지의 거리")]
        private float _nextWaypointDistance;
        [SerializeField]
        [NaughtyAttributes.Label("이동 속도")]
        private float _moveSpeed;
        /// <summary>
        /// _minUnitToMove and _maxUnitToMove are multiplied by 1000 in StartPathToRandom, and the
        /// scaled max also becomes the path's spread.
        /// </summary>
        [SerializeField]
        [NaughtyAttributes.Label("최소 이동 단위")]
        private int _minUnitToMove;
        [SerializeField]
        [NaughtyAttributes.Label("최대 이동 단위")]
        private int _maxUnitToMove;
        [SerializeField]
        [NaughtyAttributes.Label("물에 빠질 때 이펙트의 오프셋 Y")]
        private float _diveFXOffsetY;
        /// <summary>
        /// Values written to the VFX controller's MinimumY. A dive jumps to _diveStartY, tweens to
        /// _diveTargetY, then tweens back to the value cached in Awake.
        /// </summary>
        [SerializeField]
        [NaughtyAttributes.Label("물에 빠지기 직전에 깊이")]
        private float _diveStartY;
        [SerializeField]
        [NaughtyAttributes.Label("물에 빠져서 도달하는 깊이")]
        private float _diveTargetY;
        [SerializeField]
        [NaughtyAttributes.Label("물에 빠지는 애니메이션의 지속시간 (초)")]
        private float _diveTargetDuration;
        [SerializeField]
        [NaughtyAttributes.Label("물에 빠지는 애니메이션의 Ease")]
        private Ease _diveTargetEase;
        [SerializeField]
        [NaughtyAttributes.Label("물에서 올라올 때 애니메이션의 지속시간 (초)")]
        private float _diveEndDuration;
        [SerializeField]
        [NaughtyAttributes.Label("물에서 올라올 때 애니메이션의 Ease")]
        private Ease _diveEndEase;
        [SerializeField]
        [NaughtyAttributes.Label("마력 영향 범위")]
        private GameObject _manaFlameLight;
        [SerializeField]
        [NaughtyAttributes.Label("마력 불꽃 프리팹")]
        private GameObject _manaFlamePartPrefab;
        [SerializeField]
        [NaughtyAttributes.Label("깨진 병 프리팹")]
        private GameObject _brokenBottlePrefab;
        [SerializeField]
        [NaughtyAttributes.Label("마력 불꽃이 존재할 때 병이 깨지는 이펙트 프리팹")]
        private GameObject _bottleBreakFXPrefabWithManaFlame;
        [SerializeField]
        [NaughtyAttributes.Label("병이 물에 빠질 때 이펙트 애니메이터")]
        private Animator _bottleDiveFXAnimator;
        [SerializeField]
        [NaughtyAttributes.Label("병 리지드바디")]
        private Rigidbody2D _bottleRigidbody;
        [SerializeField]
        [NaughtyAttributes.Label("병 애니메이터")]
        private Animator _bottleAnimator;
        [SerializeField]
        [NaughtyAttributes.Label("길찾기 Seeker")]
        private Seeker _seeker;
        [SerializeField]
        [NaughtyAttributes.Label("병이 떠다니는 유무 확인기")]
        private BottleFloatingChecker _bottleFloatingChecker;
        [SerializeField]
        [NaughtyAttributes.Label("마력 불꽃 스냅 영역")]
        private GrabbableObjectSnapper _manaFlamePartSnapper;
        [SerializeField]
        [NaughtyAttributes.Label("물 영역 이펙트")]
        private GameObject _waterSurfaceEffect;
        [SerializeField]
        private GrabbableObject _grabbableObject;
        [SerializeField]
        private EntityVFXController _entityVFXController;
        [SerializeField]
        private ManaFlameSpawnAnimator _spawnAnimator;
        /// <summary>
        /// _onBroken and _onManaFlameSpawned back the public OnBroken and OnManaFlameSpawned
        /// events, so inspector listeners and code listeners share one list.
        /// </summary>
        [SerializeField]
        [NaughtyAttributes.Label("병이 깨질 때")]
        private UnityEvent<ManaFlameBottleController> _onBroken;
        [SerializeField]
        [NaughtyAttributes.Label("마력 불꽃이 소환될 때")]
        private UnityEvent<ManaFlameBottleController, ManaFlameController> _onManaFlameSpawned;
        /// <summary>
        /// Setting the flag also syncs the scene. The light is on only with a flame and the snapper
        /// only without one, so a full bottle offers no snap area; the animator's HasFlame bool
        /// follows the flag.
        /// </summary>
        public bool HasFlame
        {
            get => _hasFlame;
            internal set
            {
                _hasFlame = value;
                _manaFlameLight.SetActive(_hasFlame);
                _manaFlamePartSnapper.gameObject.SetActive(!_hasFlame);
                _bottleAnimator.SetBool(_hasFlameHash, _hasFlame);
            }
        }



        // EVENTS
        public event UnityAction<ManaFlameBottleController> OnBroken
        {
            add => _onBroken.AddListener(value);
            remove => _onBroken.RemoveListener(value);
        }

        public event UnityAction<ManaFlameBottleController, ManaFlameController> OnManaFlameSpawned
        {
            add => _onManaFlameSpawned.AddListener(value);
            remove => _onManaFlameSpawned.RemoveListener(value);
        }
        /// <summary>
        /// Plain C# events for code listeners. RequestDisconnect fires on each physics step in
        /// which the bottle drifts or asks for a new path; RequestRespawn fires from Break.
        /// </summary>
        public event Action OnGrab;
        public event Action RequestRespawn;
        public event Action RequestDisconnect;



        // PRIVATE FIELDS
        private bool _hasFlame;
        private bool _isFloating;
        private int _waypointIndex;
        private Path _path;
        /// <summary>
        /// True from StartPathToRandom until the Seeker calls SetPath, which pauses drifting while
        /// the search runs.
        /// </summary>
        private bool _stopWhileMakingPath;
        /// <summary>
        /// True between a throw and its landing; it blocks drifting and the water surface effect.
        /// </summary>
        private bool _isThrown;
        private bool _isDiving;
        private bool _useWaterSurfaceEffect;
        private Vector2Int _throwDirection;
        /// <summary>
        /// MinimumY as it was in Awake; the dive tween returns to it and OnDisable restores it.
        /// </summary>
        private float _entityVFXOriginMinimumY;
        private Sequence _diveSequence;
        private readonly int _hasFlameHash = Animator.StringToHash("HasFlame");



        // PRIVATE METHODS
        private void Awake()
        {
            _entityVFXOriginMinimumY = _entityVFXController.MinimumY;
            // Parks the dive effect at normalized time 1, its end, until a water landing replays
            // it from 0.
            _bottleDiveFXAnimator.Play("Fx", -1, 1f);
        }
        private void OnEnable()
        {
            // Only a bottle marked as starting full runs the setter here; an empty one keeps its
            // light, snapper and animator as set in the scene.
            if (_hasInitialFlame)
            {
                HasFlame = true;
            }

            _grabbableObject.Event_OnThrow.AddListener(GrabbableObject_OnThrow);
            _grabbableObject.Event_OnThrowLand.AddListener(GrabbableObject_OnThrowLand);
            _grabbableObject.Event_OnGrab.AddListener(GrabbableObject_OnGrab);
            _manaFlamePartSnapper.Event_OnSnap.AddListener(GrabbableObjectSnapper_OnSnap);
        }

        private void OnDisable()
        {
            _grabbableObject.Event_OnThrow.RemoveListener(GrabbableObject_OnThrow);
            _grabbableObject.Event_OnThrowLand.RemoveListener(GrabbableObject_OnThrowLand);
            _grabbableObject.Event_OnGrab.RemoveListener(GrabbableObject_OnGrab);
            _manaFlamePartSnapper.Event_OnSnap.RemoveListener(GrabbableObjectSnapper_OnSnap);

            // Killing the tween and restoring MinimumY stops a half-finished dive from leaving
            // MinimumY at a dive value.
            _diveSequence?.Kill();
            _entityVFXController.MinimumY = _entityVFXOriginMinimumY;
        }
        /// <summary>
        /// Drifts a floating, resting bottle along its path. A bottle that is not floating, or is
        /// moving faster than 0.01, drops its path, so the next resting step asks for a new one.
        /// The step that advances the waypoint index returns early and moves nothing.
        /// </summary>
        private void FixedUpdate()
        {
            UpdateFloatingState();

            if (!_isFloating || _bottleRigidbody.velocity.magnitude > 0.01f)
            {
                _path = null;
                return;
            }

            // Velocity is zeroed so the path drives a resting bottle rather than leftover physics;
            // position is then set directly below.
            _bottleRigidbody.velocity = Vector2.zero;
            if (_isThrown || _stopWhileMakingPath || !GetToNextWaypoint(out var reachingEnd))
            {
                return;
            }

            // Raised on every step that gets this far, both while moving and while asking for a
            // new path.
            RequestDisconnect?.Invoke();
            // True when there is no path yet, the path is empty, or the last waypoint is within
            // _nextWaypointDistance.
            if (reachingEnd)
            {
                StartPathToRandom();
                return;
            }

            // In FixedUpdate Time.deltaTime returns the fixed step, so _moveSpeed is in units per
            // second.
            _bottleRigidbody.position = Vector2.MoveTowards(
                _bottleRigidbody.position,
                _path.vectorPath[_waypointIndex],
                _moveSpeed * UnityEngine.Time.deltaTime);
        }

        private void OnCollisionEnter2D(Collision2D _)
        {
            UpdateFloatingState();
        }

        private void OnCollisionExit2D(Collision2D _)
        {
            UpdateFloatingState();
        }

        /// <summary>
        /// Clearing the path stops drifting in flight. The throw direction keeps only the signs of
        /// the grabber's looking direction, e.g. (0.7, -0.2) becomes (1, -1); it later aims both
        /// the break effect and the released flame's jump.
        /// </summary>
        private void GrabbableObject_OnThrow(ObjectGrabber objectGrabber)
        {
            _isThrown = true;
            _path = null;
            _throwDirection = new Vector2Int(
                Math.Sign(objectGrabber.LookingDirection.x),
                Math.Sign(objectGrabber.LookingDirection.y));
        }

        private void GrabbableObject_OnThrowLand()
        {
            _isThrown = false;

            // Not in water: a full bottle shows the break effect and frees its flame before Break
            // destroys it.
            if (!_bottleFloatingChecker.IsFloating)
            {
                if (HasFlame)
                {
                    SpawnBottleBreakFXWithManaFlame();
                    SpawnManaFlame();
                }

                Break();
                return;
            }

            // Water depth shading is switched on for a floating bottle and switched off again on
            // grab.
            _entityVFXController.ApplyWaterDepthFragment = true;
            _entityVFXController.ApplyWaterDepthVertex = true;
            UpdateFloatingState();
            StartPathToRandom();

            // Dive: MinimumY jumps to _diveStartY and tweens to _diveTargetY. It then clears
            // _isDiving, so the surface effect may show again, and tweens back to the cached
            // original.
            if (_isFloating)
            {
                _entityVFXController.MinimumY = _diveStartY;
                _bottleDiveFXAnimator.Play("Fx", -1, 0f);
                // Any running dive is killed first, so an old sequence doesn't keep writing
                // MinimumY alongside the new one.
                _diveSequence?.Kill();
                _isDiving = true;
                _diveSequence = DOTween.Sequence()
                    .Append(
                        DOChangeY(_diveTargetY, _diveTargetDuration)
                            .SetEase(_diveTargetEase)
                    )
                    .AppendCallback(() => _isDiving = false)
                    .Append(
                        DOChangeY(_entityVFXOriginMinimumY, _diveEndDuration)
                            .SetEase(_diveEndEase)
                    );
            }

            // Builds a DOTween float tween that reads and writes the VFX controller's MinimumY
            // through a getter and setter.
            DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions> DOChangeY(
                float endValue, float duration)
            {
                return DOTween.To(
                    () => _entityVFXController.MinimumY,
                    value => _entityVFXController.MinimumY = value,
                    endValue,
                    duration);
            }
        }

        /// <summary>
        /// Syncs cached state with the floating checker. The surface effect shows only when
        /// floating, not diving and not thrown, and is toggled only when that changes. The
        /// rigidbody type changes only when floating flips: dynamic in water, kinematic with zero
        /// velocity out of it.
        /// </summary>
        private void UpdateFloatingState()
        {
            var isFloating = _bottleFloatingChecker.IsFloating;
            var useWaterSurfaceEffect = isFloating && !_isDiving && !_isThrown;
            if (_useWaterSurfaceEffect != useWaterSurfaceEffect)
            {
                _useWaterSurfaceEffect = useWaterSurfaceEffect;
                _waterSurfaceEffect.SetActive(useWaterSurfaceEffect);
            }

            if (_isFloating == isFloating)
            {
                return;
            }
            
            _isFloating = isFloating;
            if (isFloating)
            {
                _bottleRigidbody.bodyType = RigidbodyType2D.Dynamic;
                return;
            }

            _bottleRigidbody.bodyType = RigidbodyType2D.Kinematic;
            _bottleRigidbody.velocity = Vector2.zero;
        }

        /// <summary>
        /// The effect's Z rotation is _particleAngle mirrored by throw side. With 30 degrees, a
        /// leftward throw gives -30, while a rightward or purely vertical throw gives 30.
        /// </summary>
        private void SpawnBottleBreakFXWithManaFlame()
        {
            EffectManager.PlayEffect(
                _bottleBreakFXPrefabWithManaFlame,
                null,
                transform.position,
                new Vector3(0, 0, (_throwDirection.x == 0 ? 1 : _throwDirection.x) * _particleAngle),
                false,
                false);
        }

        private void SpawnManaFlame()
        {
            // The flame is placed under the bottle's parent rather than under the bottle, so
            // destroying the bottle leaves it in place. It starts its jump before the spawn
            // listeners are told.
            var manaFlameController = Instantiate(
                _manaFlamePartPrefab,
                transform.position,
                Quaternion.identity,
                transform.parent)
                .GetComponent<ManaFlameController>();
            manaFlameController.Jump(_throwDirection);
            _onManaFlameSpawned.Invoke(this, manaFlameController);
        }

        private void GrabbableObject_OnGrab(ObjectGrabber objectGrabber)
        {
            _entityVFXController.ApplyWaterDepthFragment = false;
            _entityVFXController.ApplyWaterDepthVertex = false;
            OnGrab?.Invoke();
        }

        private void GrabbableObjectSnapper_OnSnap(ObjectGrabber objectGrabber, GrabbableObject grabbingObject)
        {
            // Only an empty bottle takes a flame, and only from a grabbed object that has a
            // ManaFlameController. The flame then plays its disappear and the bottle becomes full.
            if (HasFlame || !grabbingObject.TryGetComponent<ManaFlameController>(out var manaFlameController))
            {
                return;
            }

            manaFlameController.OnSnap();
            HasFlame = true;
        }

        /// <summary>
        /// Returns false only on the step that advances to the next waypoint, which skips movement
        /// for that step. Otherwise it returns true. reachingEnd is true with no path, an empty
        /// path or the last waypoint reached (e.g. index 2 of a three-point path within range), and
        /// false while heading for the current waypoint.
        /// </summary>
        private bool GetToNextWaypoint(out bool reachingEnd)
        {
            if (_path == null || _path.vectorPath.Count <= 0)
            {
                reachingEnd = true;
                return true;
            }

            if (Vector2.Distance(transform.position, _path.vectorPath[_waypointIndex]) < _nextWaypointDistance)
            {
                if (_waypointIndex + 1 < _path.vectorPath.Count)
                {
                    _waypointIndex += 1;
                    reachingEnd = false;
                    return false;
                }

                reachingEnd = true;
                return true;
            }

            reachingEnd = false;
            return true;
        }

        /// <summary>
        /// The length comes from the int overload of Random.Range, so the max is excluded: min 2
        /// and max 5 give 2000 to 4999. The scale of 1000 matches the pathfinding library's cost
        /// for one world unit.
        /// </summary>
        private void StartPathToRandom()
        {
            _stopWhileMakingPath = true;
            var distance = Random.Range(_minUnitToMove * 1000, _maxUnitToMove * 1000);
            var path = RandomPath.Construct(transform.position, distance);
            path.spread = _maxUnitToMove * 1000;
            _seeker.StartPath(path, SetPath);
        }

        /// <summary>
        /// Seeker callback: it stores the path, resets the waypoint index and lets FixedUpdate
        /// drift again.
        /// </summary>
        private void SetPath(Path path)
        {
            _path = path;
            _waypointIndex = 0;
            _stopWhileMakingPath = false;
        }
        
        

        // public METHODS
        public void PlaySpawnAnimation()
        {
            _spawnAnimator.PlaySpawnAnimation();
        }

        /// <summary>
        /// Breaks the bottle without releasing a flame, even when the bottle is full.
        /// </summary>
        public void Disappear()
        {
            Break();
        }

        /// <summary>
        /// Does nothing to a bottle that starts full; any other bottle is destroyed with no broken
        /// bottle and no events.
        /// </summary>
        public void DisappearImmediately()
        {
            if (!_hasInitialFlame)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Leaves a broken bottle in its place, notifies OnBroken and then RequestRespawn
        /// listeners, and destroys itself. Unity destroys at the end of the frame, so listeners
        /// still see the object.
        /// </summary>
        private void Break()
        {
            Instantiate(_brokenBottlePrefab, transform.position, Quaternion.identity, transform.parent);
            _onBroken?.Invoke(this);
            RequestRespawn?.Invoke();
            Destroy(gameObject);
        }
    }
}
