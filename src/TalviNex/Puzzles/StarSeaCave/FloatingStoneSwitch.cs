/*
 * Runs a pressure switch that starts a floating-stone routine when the player stands on it, but
 * only after a mana flame has been snapped into it. When `_hasNoImage` is set, the flame
 * requirement is dropped and the snapper and animator are never touched. Entering the trigger sets
 * `_isPressed` and runs `ActivateInternal`. Snapping a flame sets `_hasManaFlame`, plays the
 * turn-on animation and then activates if the player is still standing there. Activation is
 * latched by `_isActivated` until `Deactivate`. The nested `Route` moves a stone through its
 * `FloatingStoneMover` along start or end paths, or back to the position it had at `Start`.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.AudioControl;
using TalviNex.Core.Animation;
using TalviNex.Grabbing;
using static TalviNex.ObjectIdentifier;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class FloatingStoneSwitch : MonoBehaviour
    {
        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        private const string FOLDOUT_PATH_EVENT = "event";
        
        /// <summary>
        /// Hashes are computed once per instance, and the names must match the parameters in the
        /// animator controller.
        /// </summary>
        private readonly int _hasManaFlameHash = Animator.StringToHash("HasManaFlame");
        private readonly int _isActivatedHash = Animator.StringToHash("IsActivated");
        
        [SerializeField] private Route[] _routes;
        /// <summary>
        /// When true, `OnEnable`, `OnDisable`, `Deactivate` and `ApplyFromSaveData` skip the
        /// snapper and animator, so those references may stay empty, and `ActivateInternal` no
        /// longer waits for a flame.
        /// </summary>
        [SerializeField] private bool _hasNoImage;
        /// <summary>
        /// Only read by the saver, and only when no save entry exists, to start the switch with a
        /// flame.
        /// </summary>
        [SerializeField] private bool _hasInitialManaFlame;
        /// <summary>
        /// Passed as the speed of the reset move in `Route.MoveToReset`, and kept at 0.01 or more
        /// by the attribute.
        /// </summary>
        [SerializeField] [MinAttribute(0.01f)] private float _resetSpeed = 1;

        [SerializeField] private Ease _resetEase = Ease.Linear;
        [SerializeField] private UnityEvent _onResetBegin;                                               
        [SerializeField] private UnityEvent _onResetComplete;                                               
        [SerializeField] private UnityEvent<FloatingStoneSwitch> _onActivate;                                               
        [SerializeField] private UnityEvent<FloatingStoneSwitch> _onPlayerEnter;                                               
        [SerializeField] private UnityEvent<FloatingStoneSwitch> _onPlayerExit;
        
        [SerializeField] private GrabbableObjectSnapper _grabbableObjectSnapper;
        [SerializeField] private Animator _animator;

        /// <summary>
        /// True while a valid player collider is inside the trigger, and re-checked after the
        /// turn-on wait so a player who has left does not activate the switch.
        /// </summary>
        private bool _isPressed;
        private bool _hasManaFlame;
        /// <summary>
        /// Latch that stops `_onActivate` from firing again until `Deactivate` clears it.
        /// </summary>
        private bool _isActivated;
        
        public Route[] Routes => _routes;
        public float ResetSpeed => _resetSpeed;
        public Ease ResetEase => _resetEase;
        public bool IsPressed => _isPressed;
        public bool HasManaFlame => _hasManaFlame;
        public bool HasInitialManaFlame => _hasInitialManaFlame;

        /// <summary>
        /// Each access returns a new delegate that invokes the UnityEvent when it is called, so
        /// listeners added after the delegate was taken still run.
        /// </summary>
        public System.Action OnResetBegin => () => _onResetBegin?.Invoke();
        public System.Action OnResetComplete => () => _onResetComplete?.Invoke();
        /// <summary>
        /// These accessors forward to the serialized UnityEvents, so listeners added in code and in
        /// the inspector share one list.
        /// </summary>
        public event UnityAction<FloatingStoneSwitch> OnActivate
        {
            add => _onActivate.AddListener(value);
            remove => _onActivate.RemoveListener(value);
        }

        public event UnityAction<FloatingStoneSwitch> OnPlayerEnter
        {
            add => _onPlayerEnter.AddListener(value);
            remove => _onPlayerEnter.RemoveListener(value);
        }
        
        public event UnityAction<FloatingStoneSwitch> OnPlayerExit
        {
            add => _onPlayerExit.AddListener(value);
            remove => _onPlayerExit.RemoveListener(value);
        }
        
        #region Unity Event
        /// <summary>
        /// Runs after `OnEnable`, and captures each route's reset position and mover before any
        /// move can be requested.
        /// </summary>
        private void Start()
        {
            foreach (var route in _routes)
                route.Initialize();
        }

        private void OnEnable()
        {
            if (_hasNoImage)
                return;

            _grabbableObjectSnapper.Event_OnSnap.AddListener(TurnOnByManaFlame);
        }

        private void OnDisable()
        {
            if (_hasNoImage)
                return;

            _grabbableObjectSnapper.Event_OnSnap.RemoveListener(TurnOnByManaFlame);
        }

        /// <summary>
        /// The flag and enter event fire at once, while activation itself may still wait for the
        /// flame and the turn-on animation.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (IsValidCollider(other) == false)
                return;

            _isPressed = true;
            _onPlayerEnter?.Invoke(this);
            StartCoroutine(ActivateInternal());
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (IsValidCollider(other) == false)
                return;

            _isPressed = false;
            _onPlayerExit?.Invoke(this);
        }
        #endregion

        /// <summary>
        /// Skips the pressed check but still needs a flame (unless `_hasNoImage`) and does nothing
        /// when already active. With `withoutNotify` true, the switch becomes active without
        /// raising `_onActivate`.
        /// </summary>
        public void ActivateManually(bool withoutNotify)
        {
            StartCoroutine(ActivateInternal(true, withoutNotify));
        }

        /// <summary>
        /// Clears only the latch and the animator flag, and does not move or stop any route.
        /// </summary>
        public void Deactivate()
        {
            _isActivated = false;
            
            if (_hasNoImage == false)
                _animator.SetBool(_isActivatedHash, false);
        }

        /// <summary>
        /// Snapped objects without a `ManaFlameController` are ignored. A flame hides the snapper
        /// so a second flame cannot be inserted.
        /// </summary>
        private void TurnOnByManaFlame(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            if (!grabbableObject.TryGetComponent<ManaFlameController>(out var manaFlameController))
                return;

            manaFlameController.OnSnap();
            _hasManaFlame = true;

            if (_hasNoImage == false)
                _grabbableObjectSnapper.gameObject.SetActive(false);

            StartCoroutine(TurnOn());
        }

        /// <summary>
        /// Covers the case where the player was already standing on the switch before the flame
        /// arrived: once the turn-on animation ends, activation is retried.
        /// </summary>
        private IEnumerator TurnOn()
        {
            if (_hasNoImage == false)
            {
                _animator.SetBool(_hasManaFlameHash, true);
                yield return _animator.WaitForCompletion("TurnOn");
            }

            if (_isPressed)
                StartCoroutine(ActivateInternal());
        }

        /// <summary>
        /// The checks run in this order: flame present, turn-on animation finished, player still
        /// pressing (or manual call), not already active. Only then is the switch notified and
        /// latched.
        /// </summary>
        private IEnumerator ActivateInternal(bool isManually = false, bool withoutNotify = false)
        {
            //사전 체크
            if (_hasManaFlame == false && _hasNoImage == false)
                yield break;

            //마력 플레임 마운팅 애니 제어
            if (_hasNoImage == false)
                yield return _animator.WaitForCompletion("TurnOn");
            
            //수동 or 자동 호출 체크
            if (isManually == false && _isPressed == false) 
                yield break;

            // Nothing yields between this check and setting the latch below, so a second coroutine
            // started around the same time, such as one from the trigger and one from `TurnOn`,
            // sees the latch and stops.
            if (_isActivated)
                yield break;

            //부유 루틴 시작
            if (!withoutNotify)
            {
                _onActivate?.Invoke(this);
            }
            
            _isActivated = true;
            if (_hasNoImage == false)
            {
                _animator.SetBool(_isActivatedHash, true);
                // Jumps straight to the active idle state instead of blending through a
                // transition.
                _animator.Play("Activate_Idle");
            }
        }

        /// <summary>
        /// Accepts only a non-trigger collider that sits on the same GameObject as its Rigidbody2D
        /// and is tagged "Player", so colliders on the player's child objects do not count as
        /// presses.
        /// </summary>
        private bool IsValidCollider(Collider2D other)
        {
            if(other.isTrigger)
                return false;

            // Unity's bool conversion rejects a collider with no attached Rigidbody2D.
            if(other.attachedRigidbody == false)
                return false;

            if(other.attachedRigidbody.gameObject != other.gameObject)
                return false;

            return other.CompareTag("Player");
        }

        /// <summary>
        /// Only HasManaFlame is restored. The snapper and animator follow the restored flag, and
        /// activation is not restored.
        /// </summary>
        internal void ApplyFromSaveData(FloatingStoneSwitchSaver.SaveData saveData)
        {
            _hasManaFlame = saveData.HasManaFlame;

            if (_hasNoImage == false)
                _grabbableObjectSnapper.gameObject.SetActive(_hasManaFlame == false);
            
            if (_hasNoImage == false)
            {
                _animator.SetBool(_hasManaFlameHash, _hasManaFlame);
                // Playing "On_Idle" shows the switch as already lit, without replaying the turn-on
                // animation.
                if (_hasManaFlame)
                    _animator.Play("On_Idle");
            }
        }
        
        /// <summary>
        /// Serialized per-stone data: the stone, its two paths, and the runtime state needed to
        /// move it and to return it to where it started.
        /// </summary>
        [System.Serializable]
        public class Route
        {
            /// <summary>
            /// Passed as the requester name when this switch turns the stone's circle on or off.
            /// </summary>
            private const string NAMEOF_FLOATING_STONE_SWITCH = "FloatingStoneSwitch";
            
            [SerializeField] private FloatingStone _floatingStone;
            [SerializeField] private FloatingStonePath _startFloatingStonePath;
            [SerializeField] private FloatingStonePath _endFloatingStonePath;

            private FloatingStoneMover _floatingStoneMover;
            private Vector3 _resetPosition;
            /// <summary>
            /// Started on the mover's MonoBehaviour, so the move is owned by the stone's object
            /// rather than the switch, and it is stopped through the mover.
            /// </summary>
            private Coroutine _moveCoroutine;
            
            public FloatingStone FloatingStone => _floatingStone;

            /// <summary>
            /// Must run before any move call; otherwise `_floatingStoneMover` and `_resetPosition`
            /// are unset.
            /// </summary>
            internal void Initialize()
            {
                _resetPosition = _floatingStone.MovingPlatformTransform.position;
                _floatingStoneMover = _floatingStone.GetComponentInChildren<FloatingStoneMover>();
            }

            /// <summary>
            /// The destination is the path's last node, and the platform must be within
            /// `Mathf.Epsilon` of it, so in practice only an exact match counts. An empty path
            /// returns false.
            /// </summary>
            internal bool IsAlreadyDestination(FloatingStonePath path)
            {
                var lastNode = path.Nodes.LastOrDefault();
                if (lastNode == null) return false;

                return Vector3.Distance(_floatingStone.MovingPlatformTransform.position, lastNode.Position) <= Mathf.Epsilon;
            }
            
            /// <summary>
            /// This and `MoveToEnd` do nothing while the stone has no mana flame.
            /// </summary>
            internal void MoveToStart()
            {
                if (_floatingStone.HasManaFlame == false)
                    return;

                MoveByPath(_startFloatingStonePath);
            }
            
            internal void MoveToEnd()
            {
                if (_floatingStone.HasManaFlame == false)
                    return;

                MoveByPath(_endFloatingStonePath);
            }

            /// <summary>
            /// Stops any running move, then either snaps the entrance direction when no travel is
            /// needed or starts a move from the nearest node. For example, a nearest index of 2 on
            /// a five-node path travels through nodes 2, 3 and 4.
            /// </summary>
            internal void MoveByPath(FloatingStonePath path)
            {
                //진행 중인 움직임 중지
                if(_moveCoroutine != null) 
                    _floatingStoneMover.StopCoroutine(_moveCoroutine);
                // The stone is stopped with an undefined entrance direction. The skip branches
                // below set the path's direction directly.
                _floatingStoneMover.Stop(FloatingStone.EntranceDirection.Undefined);

                //필요없는 움직임 스킵
                if (IsAlreadyDestination(path))
                {
                    _floatingStone.SetEntranceDirection(path.EntranceDirection);
                    return;
                }
                
                //이동 경로에서 가장 가까운 노드 경로 및 인덱스 파악
                int nearestNodeIndex = GetNearestNodeIndex(path);

                //이동 경로에서 벗어나지 않으며 필요없는 움직임 스킵
                if (nearestNodeIndex == -1)
                {
                    _floatingStone.SetEntranceDirection(path.EntranceDirection);
                    return;
                }

                //이동 루틴 시작
                _moveCoroutine = _floatingStoneMover.StartCoroutine(MoveInternal(() =>
                {
                    var nodes = path.Nodes.Skip(nearestNodeIndex);
                    return _floatingStoneMover.Move(nodes, path.EntranceDirection, path.FloatingStoneSwitch, path.OnMoveToPathBegin, path.OnMoveToPathComplete);
                }));
            }

            /// <summary>
            /// Moves straight to the position captured in `Initialize`, using the given switch's
            /// speed, ease and reset callbacks. Unlike `MoveByPath`, this move does not turn the
            /// stone's circle on and off.
            /// </summary>
            internal void MoveToReset(FloatingStoneSwitch targetFloatingStoneSwitch)
            {
                if (_floatingStone.HasManaFlame == false)
                    return;

                if (_moveCoroutine != null)
                    _floatingStoneMover.StopCoroutine(_moveCoroutine);

                var moveData = new MoveData(_resetPosition, targetFloatingStoneSwitch.ResetSpeed, targetFloatingStoneSwitch.ResetEase,
                    FloatingStone.DefaultEntranceDirection, targetFloatingStoneSwitch.OnResetBegin, targetFloatingStoneSwitch.OnResetComplete);
                _moveCoroutine = _floatingStoneMover.StartCoroutine(_floatingStoneMover.Move(moveData));
            }

            /// <summary>
            /// Yields the current move coroutine so a caller can wait for it to end. If no move has
            /// started, this yields null, which in Unity waits one frame.
            /// </summary>
            internal IEnumerator WaitForMove()
            {
                yield return _moveCoroutine;
            }

            internal IEnumerator ActivateCircleManually()
            {
                yield return _floatingStone.ActivateCircleManually(NAMEOF_FLOATING_STONE_SWITCH);
            }

            internal void RequestDeactivateCircleManually()
            {
                _floatingStone.RequestDeactivateCircleManually(NAMEOF_FLOATING_STONE_SWITCH);
            }

            /// <summary>
            /// The circle is turned on before the move and released after it, so the stone's circle
            /// is active for the whole trip.
            /// </summary>
            private IEnumerator MoveInternal(System.Func<IEnumerator> move)
            {
                yield return ActivateCircleManually();
                yield return move.Invoke();
                RequestDeactivateCircleManually();
            }

            private int GetNearestNodeIndex(FloatingStonePath path)
            {
                return _floatingStoneMover.GetNearestNodeIndex(path);
            }
        }
    }
}
