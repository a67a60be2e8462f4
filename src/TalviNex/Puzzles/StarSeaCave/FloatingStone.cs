/*
 * Drives a floating puzzle platform: it bobs its visual with a looping tween, shakes and sheds
 * dust while a player on it moves, and attaches players and tagged props to a moving-platform area
 * so they ride along. Relay components on the platform area and on the prop trigger report enter
 * and exit. These reports are filtered by z layer, collider validity and tag before anything is
 * attached or detached. Other scripts switch floating, escape restriction, circle activation and
 * release banning through string-keyed requests counted in sets, so each effect lasts until its
 * last requester withdraws. An optional mana flame, snapped in or restored from save data, turns
 * on the magic circle and raises completion events.
 */
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Grabbing;
using TalviNex.Input;
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using DG.Tweening;
using Layered2DPhysics = TalviNex.Layered2DSystem.Layered2DPhysics;


namespace TalviNex.Puzzles.StarSeaCave
{
    public class FloatingStone : MonoBehaviour
    {
        /// <summary>
        /// Bit flags, so one value can open several sides at once; SetEntranceDirection opens each
        /// side whose flag is set.
        /// </summary>
        [Flags]
        public enum EntranceDirection
        {
            /// <summary>
            /// With no flag set, all four obstacles stay active, so the stone has no open side.
            /// </summary>
            Undefined = 0,
            [InspectorName("왼쪽")] Left = 1 << 0,
            [InspectorName("오른쪽")] Right = 1 << 1,
            [InspectorName("위쪽")] Up = 1 << 2,
            [InspectorName("아래쪽")] Down = 1 << 3,
        }

        public Rigidbody2D MovingPlatformRigidbody => _movingPlatformArea.Rigidbody;
        public Transform MovingPlatformTransform => _movingPlatformArea.transform;
        /// <summary>
        /// True only when this stone is set up to use a mana flame and a flame has actually been
        /// received by snapping or from save data.
        /// </summary>
        public bool HasManaFlame => UseManaFlame && _hasManaFlame;
        public bool UseManaFlame => _useManaFlame;
        /// <summary>
        /// Exposes the inspector setting only; nothing in this class reads it.
        /// </summary>
        internal bool HasInitialManaFlame => _hasInitialManaFlame;
        public EntranceDirection DefaultEntranceDirection => _defaultEntranceDirection;


        [FormerlySerializedAs("_defaultDirection")]
        [SerializeField][Label("기본 입구 방향")] private EntranceDirection _defaultEntranceDirection;
        [SerializeField][Label("돌가루 떨굼 최소 대기시간")] private float _minDropWaitTime;
        [SerializeField][Label("돌가루 떨굼 최대 대기시간")] private float _maxDropWaitTime;
        [SerializeField][Label("부유할 때 도착할 로컬 Y 값")] private float _localFloatPositionY;
        [SerializeField][Label("부유 지속시간")] private float _floatDuration;
        [SerializeField][Label("부유 애니메이션의 Ease")][Tooltip("부유 애니메이션의 값 변화율을 곡선의 형태로 지정합니다.")] private Ease _floatEase = Ease.Linear;
        [SerializeField][Label("흔들림 강도")] private Vector2 _shakeStrength;
        [SerializeField][Label("흔들림 지속시간")] private float _shakeDuration;
        [SerializeField][Label("흔들림 애니메이션의 Ease")][Tooltip("흔들림 애니메이션의 값 변화율을 곡선의 형태로 지정합니다.")] private Ease _shakeEase = Ease.Linear;
        [SerializeField][Label("걸을 때 방출되는 돌가루 개수")] private int _walkEmitCount;
        [SerializeField][Label("뛸 때 방출되는 돌가루 개수")] private int _sprintEmitCount;
        [SerializeField][Label("돌가루 방출 시간 간격")] private float _emitInterval;
        [SerializeField][Label("마력 불꽃 사용 여부")] private bool _useManaFlame;
        /// <summary>
        /// Editable only when the mana flame is in use.
        /// </summary>
        [SerializeField][Label("마력 불꽃 초기 존재 여부")][EnableIf("_useManaFlame")] private bool _hasInitialManaFlame;
        /// <summary>
        /// Applied to the circle's colour in OnValidate.
        /// </summary>
        [SerializeField][Label("초기 신호 종류")][EnableIf("_useManaFlame")] private SignalType _initialSignalType = SignalType.Red;
        [FormerlySerializedAs("_onPressActivateComplete")]
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField][Label("마법진 활성화 완료됐을 때")][EnableIf("_useManaFlame")] private UnityEvent<FloatingStone> _onActivateCircleComplete;

        [FormerlySerializedAs("_onPlayerEnter")]
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField][Label("플레이어가 입장할 때")] private UnityEvent<FloatingStone, Collider2D> _onPlayerAttached;
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField][Label("플레이어가 퇴장할 때")] private UnityEvent<FloatingStone, Collider2D> _onPlayerExit;

        /// <summary>
        /// Copied into the platform area's RestrictEscape when the first escape-restriction request
        /// arrives; if false, requests are counted but escape is never actually restricted.
        /// </summary>
        [SerializeField][Label("탈출 금지 사용")] private bool _useRestrictEscape = true;

        [FormerlySerializedAs("_onTurnOnManaFlameComplete")]
        [FormerlySerializedAs("_onTurnOnComplete")]
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField][Label("마력 불꽃으로 켜지는 것이 완료됐을 때")] private UnityEvent<FloatingStone> _onTurnOnByManaFlameComplete;

        [FormerlySerializedAs("_onLoadTurnOnManaFlameComplete")]
        [FormerlySerializedAs("Every_onTurnOnManaFlameComplete")]
        [Foldout(FOLDOUT_LABEL_EVENT)]
        [SerializeField][Label("마력 불꽃으로 켜지는 것이 완료된 상태를 불러왔을 때")] private UnityEvent<FloatingStone> _onLoadTurnOnCompletedManaFlame;

        /// <summary>
        /// Plain C# event raised when the platform area detaches a Player-tagged body, unlike the
        /// inspector-bindable UnityEvents below.
        /// </summary>
        public event Action<FloatingStone, Collider2D> OnPlayerDetached;
        /// <summary>
        /// The add and remove accessors forward to the serialized UnityEvent, so code listeners and
        /// inspector listeners share one invocation list.
        /// </summary>
        public event UnityAction<FloatingStone, Collider2D> OnPlayerAttached { add => _onPlayerAttached.AddListener(value); remove => _onPlayerAttached.RemoveListener(value); }
        public event UnityAction<FloatingStone, Collider2D> OnPlayerExit { add => _onPlayerExit.AddListener(value); remove => _onPlayerExit.RemoveListener(value); }
        public event UnityAction<FloatingStone> OnTurnOnByManaFlameComplete { add => _onTurnOnByManaFlameComplete.AddListener(value); remove => _onTurnOnByManaFlameComplete.RemoveListener(value); }
        public event UnityAction<FloatingStone> OnLoadTurnOnCompletedManaFlame { add => _onLoadTurnOnCompletedManaFlame.AddListener(value); remove => _onLoadTurnOnCompletedManaFlame.RemoveListener(value); }
        public event UnityAction<FloatingStone> OnActivateCircleComplete { add => _onActivateCircleComplete.AddListener(value); remove => _onActivateCircleComplete.RemoveListener(value); }

        [SerializeField][Label("왼쪽 장애물")] private Collider2D _leftObstacle;
        [SerializeField][Label("오른쪽 장애물")] private Collider2D _rightObstacle;
        [SerializeField][Label("위쪽 장애물")] private Collider2D _upObstacle;
        [SerializeField][Label("아래쪽 장애물")] private Collider2D _downObstacle;
        [SerializeField][Label("움직이는 플랫폼 영역")] private MovingPlatformArea _movingPlatformArea;
        [SerializeField][Label("부유석 발판의 시각적인 요소의 트랜스폼")] private Transform _visualTransform;
        [SerializeField][Label("파티클 시스템")] private ParticleSystem _particleSystem;
        [SerializeField][Label("부유석 발판 마법진")] private FloatingStoneCircle _floatingStoneCircle;
        [SerializeField][Label("마력 불꽃 스냅 영역")] private GrabbableObjectSnapper _manaFlamePartSnapper;
        [SerializeField][Label("내려놓기 금지 영역")] private Collider2D _releaseBanArea;
        [SerializeField][Label("프랍 입장 감지 트리거")] private Collider2D _propEnterTrigger;

        private string _changeEntranceDirectionBlocker = string.Empty; // 입구의 방향을 변경하는 것을 막는 요청자
        /// <summary>
        /// Names of callers currently holding the float tween paused; it resumes only when the set
        /// is empty.
        /// </summary>
        private readonly HashSet<string> _floatingBlockRequesters = new();
        /// <summary>
        /// Each set below works the same way: the effect turns on as the first name is added and
        /// off when the last name is removed, and a name added twice counts once.
        /// </summary>
        private readonly HashSet<string> _restrictEscapeRequesters = new();
        private readonly HashSet<string> _activateCircleRequesters = new();
        private readonly HashSet<string> _releaseBlockRequesters = new();
        private bool _hasManaFlame;
        /// <summary>
        /// Mirrors whether _changeEntranceDirectionBlocker currently holds a blocker;
        /// SetEntranceDirection checks only this flag.
        /// </summary>
        private bool _isChangingEntranceDirectionBlocked;
        private TriggerChecker _playerEnterTriggerChecker;
        private TriggerChecker _propEnterTriggerChecker;
        private Coroutine _dropPebbleCoroutine;
        private Coroutine _shakeCoroutine;
        /// <summary>
        /// Built once in Awake with auto-kill off, so pausing and playing it again reuses the same
        /// tween.
        /// </summary>
        private Sequence _floatSequence;
        private const string FOLDOUT_LABEL_EVENT = "이벤트";


        

        /// <summary>
        /// Pauses at once on every call, even if other blockers already hold it paused.
        /// </summary>
        public void StopFloating(string blocker)
        {
            _floatingBlockRequesters.Add(blocker);
            _floatSequence.Pause();
        }
        
        /// <summary>
        /// Removes only this requester's name; floating resumes only when no other blocker remains,
        /// e.g. if Shake and a cutscene both stopped it, Shake's request alone leaves it paused.
        /// </summary>
        public void RequestStartFloating(string requester)
        {
            _floatingBlockRequesters.Remove(requester);
            if (_floatingBlockRequesters.Count == 0)
            {
                _floatSequence.Play();
            }
        }

        /// <summary>
        /// The platform flag is written only when the set goes from empty to non-empty; later
        /// requesters just add their names.
        /// </summary>
        public void RestrictEscape(string requester)
        {
            if (_restrictEscapeRequesters.Count == 0)
            {
                _movingPlatformArea.RestrictEscape = _useRestrictEscape;
            }

            _restrictEscapeRequesters.Add(requester);
        }

        /// <summary>
        /// Releases the platform only after every requester has withdrawn; removing an unknown name
        /// changes nothing but still clears the flag if the set is empty.
        /// </summary>
        public void RequestLiberateEscape(string requester)
        {
            _restrictEscapeRequesters.Remove(requester);
            if (_restrictEscapeRequesters.Count == 0)
            {
                _movingPlatformArea.RestrictEscape = false;
            }
        }

        /// <summary>
        /// Coroutine that does nothing when the mana flame is not in use. The first requester
        /// activates the circle and stops its trigger from deactivating it. Every caller, including
        /// later ones, then waits until the circle reports activation.
        /// </summary>
        public IEnumerator ActivateCircleManually(string requester)
        {
            if (!UseManaFlame) yield break;
            
            if (_activateCircleRequesters.Count == 0)
            {
                _floatingStoneCircle.ActivateCircle();
                _floatingStoneCircle.BlockTriggerDeactivate = true;
            }

            _activateCircleRequesters.Add(requester);

            yield return _floatingStoneCircle.WaitForActivateCircle();
        }

        /// <summary>
        /// Counterpart of ActivateCircleManually; the circle is deactivated, and its trigger
        /// allowed to deactivate it again, only after the last requester leaves.
        /// </summary>
        public void RequestDeactivateCircleManually(string requester)
        {
            if (!UseManaFlame) return;
            
            _activateCircleRequesters.Remove(requester);
            if (_activateCircleRequesters.Count == 0)
            {
                _floatingStoneCircle.BlockTriggerDeactivate = false;
                _floatingStoneCircle.DeactivateCircle();
            }
        }

        /// <summary>
        /// Only one blocker is held at a time: while one holds the lock, calls from other names are
        /// ignored and are not queued.
        /// </summary>
        public void BlockChangeEntranceDirection(string blocker)
        {
            if (_changeEntranceDirectionBlocker == string.Empty)
            {
                _changeEntranceDirectionBlocker = blocker;
                _isChangingEntranceDirectionBlocked = true;
            }
        }

        /// <summary>
        /// Only the name that took the lock can release it; any other name is ignored.
        /// </summary>
        public void UnblockChangeEntranceDirection(string blocker)
        {
            if (_changeEntranceDirectionBlocker == blocker)
            {
                _changeEntranceDirectionBlocker = string.Empty;
                _isChangingEntranceDirectionBlocked = false;
            }
        }

        /// <summary>
        /// The ban area's collider is turned on by the first requester and stays on until all
        /// requesters have called UnblockRelease.
        /// </summary>
        public void BlockRelease(string requester)
        {
            if (_releaseBlockRequesters.Count == 0)
            {
                _releaseBanArea.enabled = true;
            }

            _releaseBlockRequesters.Add(requester);
        }

        public void UnblockRelease(string requester)
        {
            _releaseBlockRequesters.Remove(requester);
            if (_releaseBlockRequesters.Count == 0)
            {
                _releaseBanArea.enabled = false;
            }
        }

        /// <summary>
        /// Refused with a warning while a blocker holds the lock. Otherwise each obstacle is
        /// disabled exactly when its side's flag is set, e.g. Left|Up disables the left and up
        /// obstacles and keeps right and down active.
        /// </summary>
        public void SetEntranceDirection(EntranceDirection entranceDirection)
        {
            if (_isChangingEntranceDirectionBlocked)
            {
                Debug.LogWarning($"[{nameof(FloatingStone)}] {_changeEntranceDirectionBlocker}에 의해 입구의 방향을 변경하는 것이 막혔습니다.");
                return;
            }

            _leftObstacle.gameObject.SetActive(!entranceDirection.HasFlag(EntranceDirection.Left));
            _rightObstacle.gameObject.SetActive(!entranceDirection.HasFlag(EntranceDirection.Right));
            _upObstacle.gameObject.SetActive(!entranceDirection.HasFlag(EntranceDirection.Up));
            _downObstacle.gameObject.SetActive(!entranceDirection.HasFlag(EntranceDirection.Down));
        }

        /// <summary>
        /// Only forwards to the circle, which does the colouring.
        /// </summary>
        public void ApplySignalTypeColor(SignalType signalType)
        {
            _floatingStoneCircle.ApplySignalTypeColor(signalType);
        }

        /// <summary>
        /// Runs in the editor when inspector values change, so the scene shows the default
        /// entrance, the circle's visibility and the initial signal colour without entering play
        /// mode.
        /// </summary>
        private void OnValidate()
        {
            SetEntranceDirection(_defaultEntranceDirection);

            // Checked because the reference may be unassigned while the component is being set up
            // in the inspector.
            if (_floatingStoneCircle)
            {
                _floatingStoneCircle.SetActive(UseManaFlame);
            }

            ApplySignalTypeColor(_initialSignalType);
        }

        /// <summary>
        /// Must run before OnEnable uses the trigger checkers and the float sequence. An existing
        /// TriggerChecker on either object is reused; otherwise one is added.
        /// </summary>
        private void Awake()
        {
            if (_movingPlatformArea.TryGetComponent(out _playerEnterTriggerChecker) == false)
            {
                // 이동 플랫폼에서 설정하는 트리거 체커를 사용해서, 아예 추가한다.
                _playerEnterTriggerChecker = _movingPlatformArea.gameObject.AddComponent<TriggerChecker>();
            }
            
            // Same reuse-or-add rule for the prop entry trigger, so prop entry is reported
            // separately from player entry.
            if (_propEnterTrigger.TryGetComponent(out _propEnterTriggerChecker) == false)
            {
                _propEnterTriggerChecker = _propEnterTrigger.gameObject.AddComponent<TriggerChecker>();
            }

            // One cycle moves the visual to local y = +Y and back, then to -Y and back, each leg
            // taking _floatDuration. With Y = 0.2 and duration 1 the path is 0→0.2→0→-0.2→0 over 4
            // s, repeated forever. The target vector also sets local x and z to 0.
            _floatSequence = DOTween.Sequence()
            .Append(_visualTransform.DOLocalMove(new Vector2() { y = _localFloatPositionY }, _floatDuration).SetEase(_floatEase).SetLoops(2, LoopType.Yoyo))
            .Append(_visualTransform.DOLocalMove(new Vector2() { y = -_localFloatPositionY }, _floatDuration).SetEase(_floatEase).SetLoops(2, LoopType.Yoyo))
            .SetLoops(-1).SetAutoKill(false);
        }
        
        /// <summary>
        /// Removes only the player trigger checker from the platform area's object.
        /// </summary>
        private void OnDestroy()
        {
            if (_playerEnterTriggerChecker)
            {
                Destroy(_playerEnterTriggerChecker);
            }
        }

        /// <summary>
        /// Each subscription here has a matching removal in OnDisable, so disabling the stone stops
        /// all trigger handling, dust dropping and floating.
        /// </summary>
        private void OnEnable()
        {
            _manaFlamePartSnapper.Event_OnSnap.AddListener(TurnOnByManaFlame);
            _playerEnterTriggerChecker.OnTriggerEntered += StartShakeAndAttachPlayer;
            _playerEnterTriggerChecker.OnTriggerExited += StopShakeAndDetachPlayer;
            _propEnterTriggerChecker.OnTriggerEntered += AttachProp;
            _movingPlatformArea.OnAttached += MovingPlatformArea_OnAttached;
            // Detach is handled by SetSpriteMaskForProp for props and players alike.
            _movingPlatformArea.OnDetached += SetSpriteMaskForProp;
            _floatingStoneCircle.OnActivateCircleComplete += FloatingStoneCircle_OnActivateCircleComplete;
            _dropPebbleCoroutine = StartCoroutine(DropPebble());
            // Resumes the looping tween; floating blocked by StopFloating is resumed regardless of
            // pending blockers.
            _floatSequence.Play();
        }

        private void OnDisable()
        {
            _manaFlamePartSnapper.Event_OnSnap.RemoveListener(TurnOnByManaFlame);
            _playerEnterTriggerChecker.OnTriggerEntered -= StartShakeAndAttachPlayer;
            _playerEnterTriggerChecker.OnTriggerExited -= StopShakeAndDetachPlayer;
            _propEnterTriggerChecker.OnTriggerEntered -= AttachProp;
            _movingPlatformArea.OnAttached -= MovingPlatformArea_OnAttached;
            _movingPlatformArea.OnDetached -= SetSpriteMaskForProp;
            _floatingStoneCircle.OnActivateCircleComplete -= FloatingStoneCircle_OnActivateCircleComplete;

            // Stopped handles are nulled so a later OnEnable starts fresh coroutines.
            if (_dropPebbleCoroutine != null)
            {
                StopCoroutine(_dropPebbleCoroutine);
                _dropPebbleCoroutine = null;
            }

            // Paused rather than killed, because OnEnable plays this same sequence again.
            _floatSequence.Pause();

            if (_shakeCoroutine != null)
            {
                StopCoroutine(_shakeCoroutine);
                _shakeCoroutine = null;
            }
        }

        /// <summary>
        /// Acts only when the save says the flame was placed. It puts the stone straight into the
        /// lit state without the snap or animation, and hides the snapper so the flame cannot be
        /// placed again.
        /// </summary>
        internal void ApplyFromSaveData(bool hasManaFlame)
        {
            if (hasManaFlame)
            {
                _hasManaFlame = true;
                _manaFlamePartSnapper.gameObject.SetActive(false);
                _floatingStoneCircle.TurnOnManaFlameImmediately();
                
                // 파티클 시스템 등 초기화 이슈를 해결하기 위해 한 프레임 대기 후 이벤트를 호출
                StartCoroutine(LoadTruneOnCompletedManaFlameEventCoroutine());
            }
        }

        /// <summary>
        /// Runs when any collider enters the platform area. Colliders on another z layer than the
        /// prop trigger, and non-player colliders, are ignored. The shake coroutine is restarted,
        /// so at most one runs.
        /// </summary>
        private void StartShakeAndAttachPlayer(Collider2D otherCollider)
        {
            if (!Layered2DPhysics.IsSameZPosition(_propEnterTriggerChecker.transform.position.z, otherCollider.transform.position.z))
            {
                return;
            }

            if (!IsPlayer(otherCollider))
            {
                return;
            }

            if (_shakeCoroutine != null)
            {
                StopCoroutine(_shakeCoroutine);
            }

            _shakeCoroutine = StartCoroutine(Shake());

            // The attached UnityEvent is raised later through MovingPlatformArea_OnAttached, not
            // here.
            if (_movingPlatformArea.isActiveAndEnabled)
            {
                _movingPlatformArea.Attach(otherCollider);
            }
        }

        /// <summary>
        /// Exit is reported to listeners before detaching, and it is reported even while escape is
        /// restricted.
        /// </summary>
        private void StopShakeAndDetachPlayer(Collider2D otherCollider)
        {
            if (!Layered2DPhysics.IsSameZPosition(_propEnterTriggerChecker.transform.position.z, otherCollider.transform.position.z))
            {
                return;                
            }

            if (!IsPlayer(otherCollider))
            {
                return;
            }
            
            _onPlayerExit?.Invoke(this, otherCollider);

            if (_shakeCoroutine != null)
            {
                StopCoroutine(_shakeCoroutine);
                _shakeCoroutine = null;
            }

            // While escape is restricted the player stays attached to the platform after leaving
            // the trigger.
            if (!_movingPlatformArea.RestrictEscape && _movingPlatformArea.isActiveAndEnabled)
            {
                _movingPlatformArea.Detach(otherCollider);
            }
        }

        /// <summary>
        /// Only non-trigger colliders on their own rigidbody's object qualify, and only bodies
        /// tagged WeightObject or MovableByPlatform are carried.
        /// </summary>
        private void AttachProp(Collider2D otherCollider)
        {
            if (!IsValidCollider(otherCollider, out Rigidbody2D otherRigidbody))
            {
                return;
            }

            if (!otherRigidbody.CompareTag("WeightObject") && !otherRigidbody.CompareTag("MovableByPlatform"))
            {
                return; 
            }


            if (_movingPlatformArea.isActiveAndEnabled)
            {
                // Balance weights are made visible outside the mask while riding;
                // SetSpriteMaskForProp restores None on detach.
                if (otherRigidbody.TryGetComponent(out SignalButtonBalanceWeight prop))
                {
                    prop.SetSpriteMask(SpriteMaskInteraction.VisibleOutsideMask);
                }

                _movingPlatformArea.Attach(otherCollider);
            }
        }

        /// <summary>
        /// Runs for every body the platform attaches, but raises the player-attached event only for
        /// Player-tagged bodies.
        /// </summary>
        private void MovingPlatformArea_OnAttached(Rigidbody2D otherRigidbody, Collider2D otherCollider)
        {
            if (otherRigidbody.CompareTag("Player"))
            {
                _onPlayerAttached?.Invoke(this, otherCollider);
            }
        }

        /// <summary>
        /// Runs on every platform detach. It resets a balance weight's sprite mask and raises
        /// OnPlayerDetached only for Player-tagged bodies.
        /// </summary>
        private void SetSpriteMaskForProp(Rigidbody2D otherRigidbody, Collider2D otherCollider)
        {
            if (otherRigidbody.TryGetComponent(out SignalButtonBalanceWeight prop))
            {
                prop.SetSpriteMask(SpriteMaskInteraction.None);
            }
            
            if (otherRigidbody.CompareTag("Player"))
            {
                OnPlayerDetached?.Invoke(this, otherCollider);
            }
        }

        private void FloatingStoneCircle_OnActivateCircleComplete(FloatingStoneCircle floatingStoneCircle)
        {
            _onActivateCircleComplete?.Invoke(this);
        }

        /// <summary>
        /// Snaps that are not a mana flame are ignored. For a flame, the state is set and the
        /// snapper hidden at once, while the circle's turn-on animation continues in a coroutine.
        /// </summary>
        private void TurnOnByManaFlame(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            if (grabbableObject.TryGetComponent(out ManaFlameController manaFlameController))
            {
                manaFlameController.OnSnap();
                _hasManaFlame = true;
                _manaFlamePartSnapper.gameObject.SetActive(false);

                StartCoroutine(TurnOnCircle());
            }
        }

        /// <summary>
        /// Loops until OnDisable stops it, emitting one dust particle after each random wait within
        /// the configured range.
        /// </summary>
        private IEnumerator DropPebble()
        {
            while (true)
            {
                float waitTime = UnityEngine.Random.Range(_minDropWaitTime, _maxDropWaitTime);
                yield return new WaitForSeconds(waitTime);

                _particleSystem.Emit(1);
            }
        }

        /// <summary>
        /// Polls once per frame for the life of the coroutine. The player components are looked up
        /// once at start, so a replaced player character would not be seen.
        /// </summary>
        private IEnumerator Shake()
        {
            PlayerInputController playerInputController = PlayerCharacterFinder.GetComponentOfPC<PlayerInputController>();
            VehicleDriver vehicleDriver = PlayerCharacterFinder.GetComponentOfPC<VehicleDriver>();

            while (true)
            {
                // A mounted player produces no shake or dust, even with movement input.
                if (!vehicleDriver.IsMounted)
                {
                    if (playerInputController.MovementInputAmount.sqrMagnitude > 0)
                    {
                        // Pauses floating under the key "Shake", and the shake's completion
                        // requests resumption under the same key. Resumption still waits for any
                        // other blockers.
                        StopFloating(nameof(Shake));

                        // Shake uses vibrato 10, randomness 90, no snapping, and fades out.
                        _visualTransform.DOShakePosition(_shakeDuration, _shakeStrength, 10, 90, false, true)
                            .SetEase(_shakeEase)
                            .OnComplete(() => RequestStartFloating(nameof(Shake)));
                        
                        int emitCount = playerInputController.IsEnableSprint ? _sprintEmitCount : _walkEmitCount;
                        _particleSystem.Emit(emitCount);
                        // Limits bursts while moving: with an interval of 0.5 s, a player moving
                        // steadily triggers at most about two shakes and dust bursts per second.
                        yield return new WaitForSeconds(_emitInterval);
                    }
                }

                yield return null;
            }
        }

        private IEnumerator TurnOnCircle()
        {
            // The completion event fires only after the circle's turn-on animation finishes.
            yield return _floatingStoneCircle.TurnOnManaFlame();
            _onTurnOnByManaFlameComplete?.Invoke(this);
        }

        /// <summary>
        /// A player must pass the same collider check as props and carry the Player tag on its
        /// rigidbody.
        /// </summary>
        private bool IsPlayer(Collider2D otherCollider)
        {
            if (!IsValidCollider(otherCollider, out Rigidbody2D otherRigidbody))
            {
                return false;
            }

            if (!otherRigidbody.CompareTag("Player"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 이 부유석 발판에 부딪힌 콜라이더가 트리거 콜라이더가 아니고,<br/>
        /// 자신의 리지드바디와 같은 게임 오브젝트에 있는지 확인합니다.
        /// </summary>
        private bool IsValidCollider(Collider2D other, out Rigidbody2D attachedBody)
        {
            // Assigned before the trigger check so the out value is set on every return path.
            attachedBody = other.attachedRigidbody;
            if (other.isTrigger)
            {
                return false;
            }

            return attachedBody && attachedBody.gameObject == other.gameObject;
        }

        /// <summary>
        /// Called only from ApplyFromSaveData.
        /// </summary>
        private IEnumerator LoadTruneOnCompletedManaFlameEventCoroutine()
        {
            yield return null;
            _onLoadTurnOnCompletedManaFlame?.Invoke(this);
        }

        #region Class

        /// <summary>
        /// Relays Unity's 2D trigger callbacks from another object as C# events, so the stone can
        /// react to triggers on the platform area and the prop trigger without scripts of their
        /// own.
        /// </summary>
        private class TriggerChecker : MonoBehaviour
        {
            public event Action<Collider2D> OnTriggerEntered;
            public event Action<Collider2D> OnTriggerExited;

            private void OnTriggerEnter2D(Collider2D other)
            {
                OnTriggerEntered?.Invoke(other);
            }

            private void OnTriggerExit2D(Collider2D other)
            {
                OnTriggerExited?.Invoke(other);
            }
        }

        #endregion Class
    }
}
