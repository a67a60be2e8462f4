/*
 * Runs a bubble circle: once it holds a mana flame, it launches a bubble carrier along a route
 * whenever the player's body stands on its enter trigger. Snapping a mana flame into the snapper
 * runs TurnOn, which plays the turn-on animation and raises begin and complete events; a paired
 * opposite circle listens to the begin event to update its own animators. Trigger enter calls
 * RequestActivate, which restarts the Activate coroutine; Activate waits on animator states,
 * checks the opposite circle's flame, then spawns the carrier with a path from CalculatePath. The
 * flags _hasBubble, _isPressed and _needReentry, which paired circles set on each other, limit a
 * circle to one bubble at a time. Subclasses supply the request source and may hook extra carrier
 * events.
 */
using System;
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.WallClimbing;
using TalviNex.Grabbing;
using TalviNex.Puzzles.StarSeaCave;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.Splines;
using PixelCrushers.DialogueSystem;
using TalviNex.Core.Animation;

namespace TalviNex
{
    public abstract class BubbleCircleBase : MonoBehaviour
    {
        private const string FOLDOUT_LABEL_EVENT = "이벤트";
        private const string FOLDOUT_LABEL_ROUTE = "실질 경로";

        /// <summary>
        /// The spline's knots become the interior points of the carrier path, and its end is the
        /// destination when there is no opposite circle.
        /// </summary>
        [SerializeField, Foldout(FOLDOUT_LABEL_ROUTE), Label("실질 경로 Spline")] // ┌─ 실질 경로 ─────────────────────────────────────────────────────────
        private SplineContainer _routeSplineContainer;

        [SerializeField, Foldout(FOLDOUT_LABEL_ROUTE), Label("도착 시 매달릴 벽타기 영역"), HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        private ClimbingArea _destinationClimbingArea;

        [FormerlySerializedAs("_otherBubbleCircle")]
        [SerializeField, Foldout(FOLDOUT_LABEL_ROUTE), Label("반대편 마법진"), HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        protected BubbleCircleBase _oppositeBubbleCircle;

        [FormerlySerializedAs("_hasManaFlame")]
        [SerializeField, Label("마력 불꽃 초기 존재 여부"), HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        private bool _hasInitialManaFlame;

        [SerializeField, Label("버블 프리팹")]
        private GameObject _bubbleCarrierPrefab;

        [SerializeField, HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        protected GrabbableObjectSnapper _manaFlamePartSnapper;

        [SerializeField]
        private Collider2D _enterTrigger;

        /// <summary>
        /// Relay component on the enter trigger's GameObject, found or added in Awake and destroyed
        /// in OnDestroy.
        /// </summary>
        private TriggerChecker _enterTriggerChecker;
        protected bool _hasManaFlame;
        /// <summary>
        /// True from the moment a carrier is spawned until it pops, or until a subclass clears it.
        /// </summary>
        protected bool _hasBubble;
        /// <summary>
        /// True while a qualifying player collider is inside the enter trigger.
        /// </summary>
        private bool _isPressed;
        /// <summary>
        /// Set by the opposite circle after it launches a bubble; while true, Activate exits at
        /// once. It is cleared on trigger exit once the opposite has no bubble, or when the
        /// opposite's carrier times out.
        /// </summary>
        private bool _needReentry;
        #region 버블 경로에 대한 인스펙터 옵션

        [SerializeField, Label("버블 소환 위치")]
        private Transform _bubbleCarrierTransform;

        [SerializeField, Label("켜졌을 때 색상")]
        protected Color _onColor;

        [SerializeField, Label("실패했을 때 색상")]
        protected Color _failColor;

        [SerializeField, Label("화살표 비주얼 컴포넌트들")]
        internal ArrowVisualComponents _arrowVisualComponents;

        #endregion

        protected const string ON_IDLE_ANIMATION_NAME = "On_Idle";
        protected const string ON_IDLE_INCOMPLETE_ANIMATION_NAME = "On_Idle_Incomplete";

        [FormerlySerializedAs("_carryDuration")]
        [SerializeField, Label("옮기는 애니메이션의 속도 (초속)")]
        private float _carrySpeed = 3;

        [SerializeField, Label("옮기는 애니메이션의 Ease")]
        private Ease _carryEase;

        [FormerlySerializedAs("_popDelay")]
        [SerializeField, Label("시간 초과로 터지는 데 걸리는 시간")]
        private float _timeoutDelay = 3;

        [SerializeField, HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        protected DisappearGroup _disappearGroup;

        [SerializeField, Label("마법진 차오르는 애니메이션 속도"), Min(0.01f)]
        private float _circleAnimationSpeed = 1;

        [SerializeField, Label("버블 생성 애니메이션 속도"), Min(0.01f)]
        private float _bubbleActivateAnimationSpeed = 1;

        [SerializeField, Label("버블 서클의 애니메이터")]
        protected Animator _animator;

        [SerializeField, Label("애니메이션에 따라 색상이 변경될 스프라이트 렌더러")]
        private SpriteRenderer[] _animatedColorSpriteRenderers;

        [Foldout(FOLDOUT_LABEL_EVENT), SerializeField, Label("마력 불꽃으로 켜지는 것이 시작됐을 때"), HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        private UnityEvent<BubbleCircleBase> _onTurnOnByManaFlameBegin;

        [Foldout(FOLDOUT_LABEL_EVENT), SerializeField, Label("마력 불꽃으로 켜지는 것이 완료됐을 때"), HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        private UnityEvent<BubbleCircleBase> _onTurnOnByManaFlameComplete;

        [Foldout(FOLDOUT_LABEL_EVENT), SerializeField, Label("마력 불꽃으로 켜지는 것이 완료된 상태를 불러왔을 때"), HideIf(nameof(_requestSource), BubbleCarrier.RequestSource.SpecialBubbleCircle)]
        protected UnityEvent<BubbleCircleBase> _onLoadTurnOnCompletedManaFlame;

        #region 애니메이터 파라미터 해시에 대한 변수
        /// <summary>
        /// Parameter hashes are computed once per instance so animator calls avoid string lookups.
        /// </summary>
        protected readonly int _hasManaFlameHash = Animator.StringToHash("HasManaFlame");
        protected readonly int _isActivatedHash = Animator.StringToHash("IsActivated");
        private readonly int _speedHash = Animator.StringToHash("Speed");
        private readonly int _isFailedHash = Animator.StringToHash("IsFailed");

        private readonly int _turnOnHash = Animator.StringToHash("TurnOn");
        private readonly int _turnOnIncompleteHash = Animator.StringToHash("TurnOn_Incomplete");
        private readonly int _turnOnCompleteHash = Animator.StringToHash("TurnOn_Complete");
        private readonly int _activateHash = Animator.StringToHash("Activate");
        
        protected readonly int _hasOppositeBubbleCircleHash =  Animator.StringToHash("HasOppositeBubbleCircle");
        protected readonly int _hasManaFlameInOppositeBubbleCircleHash =  Animator.StringToHash("HasManaFlameInOppositeBubbleCircle");
        #endregion
        
        /// <summary>
        /// Handle to the running Activate coroutine so a new request or a trigger exit can stop the
        /// previous one.
        /// </summary>
        private Coroutine _activateCoroutine;

        #region 인스펙터 이벤트

        /// <summary>
        /// Code subscribers share the serialized UnityEvent's listener list, so they fire alongside
        /// listeners wired in the inspector.
        /// </summary>
        public event UnityAction<BubbleCircleBase> OnTurnOnByManaFlameBegin
        {
            add => _onTurnOnByManaFlameBegin.AddListener(value);
            remove => _onTurnOnByManaFlameBegin.RemoveListener(value);
        }
        
        public event UnityAction<BubbleCircleBase> OnTurnOnByManaFlameComplete
        {
            add => _onTurnOnByManaFlameComplete.AddListener(value);
            remove => _onTurnOnByManaFlameComplete.RemoveListener(value);
        }
        
        public event UnityAction<BubbleCircleBase> OnLoadTurnOnCompletedManaFlame
        {
            add => _onLoadTurnOnCompletedManaFlame.AddListener(value);
            remove => _onLoadTurnOnCompletedManaFlame.RemoveListener(value);
        }
        #endregion

        /// <summary>
        /// The HideIf attributes compare this value to hide fields that do not apply to the special
        /// circle.
        /// </summary>
        internal abstract BubbleCarrier.RequestSource _requestSource { get; }
        
        public bool HasManaFlame => _hasManaFlame;
        public bool HasInitialManaFlame => _hasInitialManaFlame;
        
        public Vector3 RouteStartPosition => _bubbleCarrierTransform.transform.position;
        
        /// <summary>
        /// With an opposite circle the route ends at that circle's spawn point; otherwise it ends
        /// at the spline's end, t = 1.
        /// </summary>
        public Vector3 RouteLastPosition => _oppositeBubbleCircle ? _oppositeBubbleCircle.RouteStartPosition : (Vector3)_routeSplineContainer.EvaluatePosition(1);

        /// <summary>
        /// False when there is no opposite circle.
        /// </summary>
        internal bool _hasOppositeBubbleCircleManaFlame => _oppositeBubbleCircle && _oppositeBubbleCircle.HasManaFlame;
        
        private void Awake()
        {
            // Awake finds or adds the relay before OnEnable subscribes to its events.
            if (!_enterTrigger.TryGetComponent(out _enterTriggerChecker))
            {
                _enterTriggerChecker = _enterTrigger.gameObject.AddComponent<TriggerChecker>();
            }
        }

        protected virtual void OnEnable()
        {
            // The Speed float scales the circle's animation playback.
            _animator.SetFloat(_speedHash, _circleAnimationSpeed);
            
            if (_manaFlamePartSnapper)
            {
                _manaFlamePartSnapper.Event_OnSnap.AddListener(TurnOnByManaFlame);
            }
            
            _enterTriggerChecker.OnTriggerEntered += EnterTriggerChecker_OnTriggerEntered;
            _enterTriggerChecker.OnTriggerExited += EnterTriggerChecker_OnTriggerExited;

            if (_oppositeBubbleCircle)
            {
                // Lets this circle's animators know as soon as the opposite circle starts turning
                // on with its flame.
                _oppositeBubbleCircle.OnTurnOnByManaFlameBegin += TurnOnByOppositeCircle;
            }
        }

        private void OnDisable()
        {
            if (_manaFlamePartSnapper)
            {
                _manaFlamePartSnapper.Event_OnSnap.RemoveListener(TurnOnByManaFlame);
            }
            
            _enterTriggerChecker.OnTriggerEntered -= EnterTriggerChecker_OnTriggerEntered;
            _enterTriggerChecker.OnTriggerExited -= EnterTriggerChecker_OnTriggerExited;

            if (_oppositeBubbleCircle)
            {
                _oppositeBubbleCircle.OnTurnOnByManaFlameBegin -= TurnOnByOppositeCircle;
            }

            // A disabled circle must not finish spawning a bubble, so any pending activation is
            // dropped.
            if (_activateCoroutine != null)
            {
                StopCoroutine(_activateCoroutine);
                _activateCoroutine = null;
            }
        }
        
        private void OnDestroy()
        {
            if (_enterTriggerChecker)
            {
                Destroy(_enterTriggerChecker);
            }
        }

        /// <summary>
        /// Only grabbables carrying a ManaFlameController count; anything else snapped here is
        /// ignored. Hiding the snapper stops a second flame from being placed.
        /// </summary>
        private void TurnOnByManaFlame(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            if (grabbableObject.TryGetComponent(out ManaFlameController manaFlameController))
            {
                manaFlameController.OnSnap();
                _hasManaFlame = true;
                _manaFlamePartSnapper.gameObject.SetActive(false);
                StartCoroutine(TurnOn());
            }
        }

        private void EnterTriggerChecker_OnTriggerEntered(Collider2D other)
        {
            if (!IsRigidbodyCollider(other))
            {
                return;
            }
            
            _isPressed = true;
            RequestActivate();
        }
        
        private void EnterTriggerChecker_OnTriggerExited(Collider2D other)
        {
            if (!IsRigidbodyCollider(other))
            {
                return;
            }
            
            _isPressed = false;
            // While the opposite circle still has a bubble out, _needReentry stays set, so
            // stepping back in does not launch another bubble yet.
            if (!_oppositeBubbleCircle || !_oppositeBubbleCircle._hasBubble)
            {
                _needReentry = false;
            }
            // If a bubble is already out, the activated visuals stay on until it pops.
            if (!_hasBubble)
            {
                SetBoolForAnimators(_isActivatedHash, false);
            }

            // Leaving cancels an activation that is still waiting on animations.
            if (_activateCoroutine != null)
            {
                StopCoroutine(_activateCoroutine);
            }
            
            SetBoolForAnimators(_isFailedHash,false);
        }

        private void TurnOnByOppositeCircle(BubbleCircleBase oppositeCircle)
        {
            SetBoolForAnimators(_hasManaFlameInOppositeBubbleCircleHash, true);
        }

        /// <summary>
        /// Restarts activation from the beginning, so repeated requests never run two Activate
        /// coroutines side by side.
        /// </summary>
        private void RequestActivate()
        {
            if (_activateCoroutine != null)
            {
                StopCoroutine(_activateCoroutine);   
            }
            
            _activateCoroutine = StartCoroutine(Activate());
        }

        /// <summary>
        /// Accepts only the player's solid body collider: tagged Player, not a trigger, and on the
        /// same GameObject as its Rigidbody. This filters child colliders and sensor triggers so
        /// each body causes a single enter and exit.
        /// </summary>
        private bool IsRigidbodyCollider(Collider2D other)
        {
            if (!other.CompareTag("Player"))
            {
                return false;
            }
            
            if (other.isTrigger)
            {
                return false;
            }

            if (!other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds start point, knot positions, end point. Example: a spline with 3 knots gives an
        /// array of 5, [start, k0, k1, k2, last]. Knots are converted from the container's local
        /// space to world space, and tangents are ignored.
        /// </summary>
        private Vector3[] CalculatePath()
        {
            var bezier = _routeSplineContainer.Spline;
            var count = bezier.Count;

            var path = new Vector3[count + 2];
            path[0] = RouteStartPosition;
            path[^1] = RouteLastPosition;

            for (var i = 0; i < count; i++)
            {
                path[i + 1] = _routeSplineContainer.transform.TransformPoint((Vector3)bezier[i].Position);
            }
            
            return path;
        }

        /// <summary>
        /// When the bubble pops, the circle resets, and if the player is still standing on it a new
        /// bubble is requested right away.
        /// </summary>
        private void BubbleCarrier_OnPopped(BubbleCarrier bubbleCarrier)
        {
            SetBoolForAnimators(_isActivatedHash, false);
            _hasBubble = false;
            bubbleCarrier.OnPopped -= BubbleCarrier_OnPopped;

            if (_isPressed)
            {
                RequestActivate();
            }
        }

        /// <summary>
        /// A timeout releases the opposite circle's reentry lock and lets it try to activate at
        /// once, which succeeds only if the player is on it.
        /// </summary>
        private void BubbleCarrier_OnTimeout(BubbleCarrier bubbleCarrier)
        {
            if (_oppositeBubbleCircle)
            {
                _oppositeBubbleCircle._needReentry = false;
                _oppositeBubbleCircle.RequestActivate();
            }
            
            bubbleCarrier.OnTimeout -= BubbleCarrier_OnTimeout;
        }

        /// <summary>
        /// Called before the carrier is initialized, so subclass handlers are in place for the
        /// whole trip.
        /// </summary>
        protected virtual void RegisterCarrierEvents(BubbleCarrier bubbleCarrier) { }

        /// <summary>
        /// Visual route endpoints use the trigger's position, not the spawn transform used by the
        /// real path.
        /// </summary>
        public Vector3 VisualRouteStartPosition => _enterTrigger.transform.position;
        
        public Vector3 VisualRouteLastPosition => _oppositeBubbleCircle ? _oppositeBubbleCircle.VisualRouteStartPosition : (Vector3)_routeSplineContainer.EvaluatePosition(1);
        
        /// <summary>
        /// Meant to be called by an animation event at the point where the circle should show its
        /// on colour.
        /// </summary>
        public void AnimationEvent_SetOnColor()
        {
            SetColor(_onColor);
        }

        protected void SetColor(Color color)
        {
            foreach (var spriteRenderer in _animatedColorSpriteRenderers)
            {
                spriteRenderer.color = color;
            }
        }

        /// <summary>
        /// Marks the flame on the animators, blocks spawning in the disappear group, raises the
        /// begin event, waits for the matching turn-on animation, then makes the group disappear
        /// and raises the complete event.
        /// </summary>
        private IEnumerator TurnOn()
        {
            SetBoolForAnimators(_hasManaFlameHash, true);

            if (_disappearGroup)
            {
                _disappearGroup.BlockSpawn();
            }

            _onTurnOnByManaFlameBegin?.Invoke(this);
            
            if (_oppositeBubbleCircle)
            {
                // With a flame on both sides the full turn-on plays; with only this side lit, the
                // fail colour and the incomplete turn-on play instead.
                if (_hasOppositeBubbleCircleManaFlame)
                {
                    SetColor(_onColor);
                    yield return _animator.WaitForCompletion(_turnOnHash);
                }
                else
                {
                    SetColor(_failColor);
                    SetBoolForAnimators(_hasOppositeBubbleCircleHash, true);
                    yield return _animator.WaitForCompletion(_turnOnIncompleteHash);
                }
            }
            else
            {
                SetColor(_onColor);
                yield return _animator.WaitForCompletion(_turnOnHash);
            }

            if (_disappearGroup)
            {
                _disappearGroup.Disappear();
            }
            
            _onTurnOnByManaFlameComplete?.Invoke(this);

            // If the player was already standing here when the flame arrived, activation starts
            // without needing to step off and on.
            if (_isPressed)
            {
                RequestActivate();
            }
        }

        private IEnumerator Activate()
        {
            // No flame, a bubble already out, no player on the trigger, or a pending reentry lock
            // all stop the launch.
            if (!HasManaFlame || _hasBubble || !_isPressed || _needReentry)
            {
                yield break;
            }
            
            yield return _animator.WaitForCompletion(_turnOnHash);

            if (_oppositeBubbleCircle)
            {
                // Waits on both animators in turn so the paired circles reach each stage together
                // before the flame check.
                yield return _oppositeBubbleCircle._animator.WaitForCompletion(_turnOnIncompleteHash);
                yield return _animator.WaitForCompletion(_turnOnIncompleteHash);
                
                // 마나 불꽃이 버블 서클에 없으면 실패 애니메이션을 재생합니다.
                if (!_hasOppositeBubbleCircleManaFlame)
                {
                    // The fail flag stays set until the player leaves the trigger.
                    SetBoolForAnimators(_isFailedHash, true);
                    yield break;
                }
                
                yield return _oppositeBubbleCircle._animator.WaitForCompletion(_turnOnCompleteHash);
                yield return _animator.WaitForCompletion(_turnOnCompleteHash);
            }
            
            SetBoolForAnimators(_isActivatedHash, true);
            yield return _animator.WaitForCompletion(_activateHash);
            
            // _hasBubble is set right after spawning so any later request hits the guard at the
            // top of Activate.
            var bubbleObj = Instantiate(_bubbleCarrierPrefab, _bubbleCarrierTransform.position, Quaternion.identity);
            _hasBubble = true;

            // The carrier component may sit on a child of the spawned prefab.
            var bubbleCarrier = bubbleObj.GetComponentInChildren<BubbleCarrier>();
            bubbleCarrier.OnPopped += BubbleCarrier_OnPopped;
            bubbleCarrier.OnTimeout += BubbleCarrier_OnTimeout;
            
            RegisterCarrierEvents(bubbleCarrier);
            
            var bubbleOptions = new BubbleCarrierOptions(
                _bubbleActivateAnimationSpeed, _carrySpeed, _carryEase, CalculatePath(), _requestSource)
                {
                    TimeoutDelay = _timeoutDelay,
                    DestinationClimbingArea = _destinationClimbingArea
                };
                
            bubbleCarrier.Initialize(bubbleOptions);

            // The opposite circle now needs the player to step off and on again, or a timeout,
            // before it can launch a bubble back.
            if (_oppositeBubbleCircle)
            {
                _oppositeBubbleCircle._needReentry =  true;
            }
        }

        #region 애니메이터 관련 유틸 함수들
        
        /// <summary>
        /// Keeps the circle's and the arrow's animators in step; both animators must be assigned.
        /// </summary>
        protected void SetBoolForAnimators(int id, bool value)
        {
            _animator.SetBool(id, value);
            _arrowVisualComponents._animator.SetBool(id, value);
        }

        protected void PlayForAnimators(string stateName)
        {
            _animator.Play(stateName);
            _arrowVisualComponents._animator.Play(stateName);
        }
        
        #endregion

        /// <summary>
        /// Inspector group for the arrow visuals; only its animator is used by this class.
        /// </summary>
        [Serializable]
        internal class ArrowVisualComponents
        {
            [SerializeField]
            internal Animator _animator;
            
            [SerializeField]
            internal Transform _transform;
            
            [SerializeField]
            internal SpriteRenderer _bodySpriteRenderer;

            [SerializeField]
            internal SpriteRenderer _colorSpriteRenderer;

            [SerializeField]
            internal SpriteRenderer _lightSpriteRenderer;
        }

        #region 트리거 검사기

        /// <summary>
        /// Unity delivers 2D trigger callbacks only to scripts on the collider's own GameObject, so
        /// this relay sits there and forwards them as C# events.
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

        #endregion
    }
}
