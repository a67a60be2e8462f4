/*
 * Runs a weight-operated pressure button that lowers a platform in steps and sends an on/off
 * signal of one configured type. Bodies that qualify on touching the ground trigger get a
 * SteppingEntityInfo record and are attached to the moving platform area. Their combined weight
 * sets the platform's target height, and each tween toward that height is followed by an
 * activation check. The signal turns on only when the weight reaches the threshold and a mana
 * flame has been snapped in. It turns off when a release drops the weight below the threshold.
 * Detaching removes the record and starts the release path, and Disappear locks the button in its
 * lowered state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using TalviNex.Core.ContentDatabase.Puzzle;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Grabbing;
using TalviNex.Grabbing.Data;
using static TalviNex.StatusEffect;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class SignalButton : SignalTransmitterBase, IDisappearObject
    {
        /// <summary>
        /// Only rigidbodies with one of these tags can press the button; OnValidate copies this
        /// array into the moving platform area so both use the same list.
        /// </summary>
        [Label("허용되는 태그 목록")]
        [SerializeField, Tag]
        private string[] _allowedTags = { "WeightObject", "Player" };
        [Label("신호 종류")]
        [SerializeField]
        private SignalType _signalType;
        [Label("버튼 움직이는데 걸리는 시간")]
        [SerializeField]
        private float _buttonMoveDuration = 0.5f;
        [Label("버튼 움직이는 애니메이션의 Ease")]
        [SerializeField]
        private Ease _buttonMoveEase = Ease.Linear;
        /// <summary>
        /// Weight needed to fully press and activate the button; it also caps CalculateWeight and
        /// splits the travel distance into equal steps, so a value of 2 lowers the platform half
        /// way per unit of weight.
        /// </summary>
        [Label("버튼이 작동하기 위한 무게")]
        [SerializeField]
        private int _thresholdWeight = 1;
        /// <summary>
        /// Read by SignalButtonSaver when no save exists, so the button can start with a mana
        /// flame.
        /// </summary>
        [Label("마력 불꽃 초기 존재 여부")]
        [SerializeField]
        private bool _hasInitialManaFlame;
        [Label("애니메이터")]
        [SerializeField]
        private Animator _animator;
        [Label("지상 트리거")]
        [SerializeField]
        private Collider2D _groundTrigger;
        [Label("플랫폼 트리거")]
        [SerializeField]
        private Collider2D _platformTrigger;
        [Label("사라질 오브젝트")]
        [FormerlySerializedAs("_spriteDisappearer")]
        [SerializeField]
        private DisappearObject _disappearObject;
        [Label("움직이는 플랫폼 영역")]
        [SerializeField]
        private MovingPlatformArea _movingPlatformArea;
        [Label("마력 불꽃 스냅 영역")]
        [SerializeField]
        private GrabbableObjectSnapper _manaFlamePartSnapper;
        [Label("무게 오브젝트 체크 조건")]
        [SerializeField]
        private GrabbingObjectCondition _weightObjectCondition;
        [Label("벌크업 상태 효과")]
        [SerializeField]
        private StatusEffectDefinition _bulkUpStatusEffectDefinition;
        [Label("신호에 따라 변경될 스프라이트 렌더러")]
        [SerializeField]
        private SpriteRenderer[] _signalColorSpriteRenderers;
        [Label("올라가는 것이 시작될 때")]
        [SerializeField]
        private UnityEvent<SignalButton> _onGoingUpStarted;
        [Label("올라가는 것이 끝날 때")]
        [SerializeField]
        private UnityEvent<SignalButton> _onGoingUpStopped;
        [Label("내려가는 것이 시작될 때")]
        [SerializeField]
        private UnityEvent<SignalButton> _onGoingDownStarted;
        [Label("내려가는 것이 끝날 때")]
        [SerializeField]
        private UnityEvent<SignalButton> _onGoingDownStopped;
        private Coroutine _platformTransitionCoroutine;
        private Coroutine _requestActivateCoroutine;
        // 움직이는 플랫폼 영역의 초기 위치 ( Rigidbody가 아님 )
        private Vector3? _movingPlatformAreaOriginPosition = null;
        private TriggerChecker _groundTriggerChecker;
        /// <summary>
        /// Bodies now standing on the button, keyed by the collider's GameObject; the count is the
        /// base weight, and each entry is disposed when it is removed, on disable and on destroy.
        /// </summary>
        private readonly Dictionary<GameObject, SteppingEntityInfo> _enteredObjects =
            new();
        /// <summary>
        /// Guards TransmitSignal so that on and off are each sent once per change, not on every
        /// activation check.
        /// </summary>
        private bool _hasSignalOn;
        private bool _isDisappeared;
        /// <summary>
        /// Set once the weight reaches the threshold; ReleaseTransition turns the signal off only
        /// when this is set and the weight has fallen below the threshold.
        /// </summary>
        private bool _isPressed;
        private bool _hasManaFlame;
        private Coroutine _disappearCoroutine;

        private readonly int _isPressedHash = Animator.StringToHash("IsPressed");
        private readonly int _hasManaFlameHash = Animator.StringToHash("HasManaFlame");

        public bool HasInitialManaFlame => _hasInitialManaFlame;
        public bool HasManaFlame => _hasManaFlame;
        public bool IsDisappeared => _isDisappeared;

        /// <summary>
        /// Editor-time sync: pushes the allowed tags into the platform area's private field and
        /// tints the signal sprites with the colour for the chosen signal type.
        /// </summary>
        private void OnValidate()
        {
            _movingPlatformArea.SetFieldWithReflection("_allowedTags", _allowedTags);
            var signalColor = SignalTypeColorTableAsset.GetSignalColor(_signalType);
            foreach (var spriteRenderer in _signalColorSpriteRenderers)
            {
                spriteRenderer.color = signalColor;
            }
        }

        private void Awake()
        {
            // Reuses a TriggerChecker already on the ground trigger's object or adds one, so that
            // trigger's enter callbacks reach this component.
            if (_groundTrigger.TryGetComponent(out _groundTriggerChecker) == false)
            {
                _groundTriggerChecker = _groundTrigger.gameObject.AddComponent<TriggerChecker>();
            }
            
            // Taken before any weight moves the platform, so this is the fully raised, zero-weight
            // height.
            _movingPlatformAreaOriginPosition ??= _movingPlatformArea.transform.position;
        }

        private void OnEnable()
        {
            _groundTriggerChecker.OnTriggerEntered += GroundTrigger_Entered;
            
            _movingPlatformArea.OnDetached += MovingPlatformArea_Detached;
            _manaFlamePartSnapper.Event_OnSnap.AddListener(ActivateByManaFlame);
        }

        private void OnDisable()
        {
            _groundTriggerChecker.OnTriggerEntered -= GroundTrigger_Entered;
            
            _movingPlatformArea.OnDetached -= MovingPlatformArea_Detached;
            _manaFlamePartSnapper.Event_OnSnap.RemoveListener(ActivateByManaFlame);

            if (_platformTransitionCoroutine != null)
            {
                StopCoroutine(_platformTransitionCoroutine);
                _platformTransitionCoroutine = null;
            }

            if (_requestActivateCoroutine != null)
            {
                StopCoroutine(_requestActivateCoroutine);
                _requestActivateCoroutine = null;
            }
            
            if (_disappearCoroutine != null)
            {
                StopCoroutine(_disappearCoroutine);
                _disappearCoroutine = null;
            }
            
            // Entries are disposed here because the dictionary is emptied without going through
            // MovingPlatformArea_Detached.
            foreach (var (_, info) in _enteredObjects)
            {
                info?.Dispose();
            }
            _enteredObjects.Clear();
            
            _hasSignalOn = false;
            _isPressed = false;
            // With the dictionary empty, CalculateWeight returns 0, so this puts the platform
            // transform back at its origin height and keeps its current x.
            _movingPlatformArea.transform.position = new Vector2(_movingPlatformArea.Rigidbody.position.x, GetDestinationY());
        }

        private void OnDestroy()
        {
            foreach (var (_, info) in _enteredObjects)
            {
                info?.Dispose();
            }
            _enteredObjects.Clear();
        }

        private void GroundTrigger_Entered(Collider2D other)
        {
            // Only solid colliders count; the next checks also require the collider to sit on its
            // rigidbody's own GameObject, to carry an allowed tag and not to be attached to the
            // platform already.
            if (other.isTrigger)
            {
                return;
            }
            
            var attachedBody = other.attachedRigidbody;
            
            if (!attachedBody || attachedBody.gameObject != other.gameObject)
            {
                return;
            }
            
            if (_allowedTags.Contains(attachedBody.tag) == false)
            {
                return;
            }
            
            if (_movingPlatformArea.IsAttached(other))
            {
                return;
            }

            // A player is shifted by the platform trigger's position in the ground trigger's local
            // space, which moves it from ground level up onto the platform; z is zeroed so its
            // depth stays the same.
            if (attachedBody && attachedBody.CompareTag("Player"))
            {
                var fixValue =
                        _groundTrigger.transform.InverseTransformPoint(
                            _platformTrigger.transform.position);
                fixValue.z = 0;
                attachedBody.transform.position += fixValue;
            }
            
            StartCoroutine(Co());
            
            IEnumerator Co()
            {
                // Waits one physics step before recording and attaching the body; Dictionary.Add
                // throws if the same GameObject is still recorded.
                yield return new WaitForFixedUpdate();
                _enteredObjects.Add(other.gameObject, new(other.gameObject, this, StartPressTransition, StartReleaseTransition));

                // 추가적인 방식으로 올라갈 수 있도록
                if (_platformTransitionCoroutine != null)
                {
                    StopCoroutine(_platformTransitionCoroutine);
                }
                // A running tween is stopped and a new press starts from the platform's current
                // height toward the new, heavier target.
                _platformTransitionCoroutine = StartCoroutine(PressTransition());

                // Attached after recording, so the detach callback can find this entry by the
                // collider's GameObject.
                _movingPlatformArea.Attach(other);
            }
        }

        private void MovingPlatformArea_Detached(Rigidbody2D otherRigidbody, Collider2D otherCollider)
        {
            // When a player steps off a button that has no mana flame, the flame snap area is
            // shown again.
            if (otherRigidbody.CompareTag("Player") && !_hasManaFlame)
            {
                _manaFlamePartSnapper.gameObject.SetActive(true);
            }
            
            // 튕겨나간 다른 객체가 Rigidbody가 다른 경우 + Player는 1층을 원활하게 내려오지 못하는 버그가 있는데 해당 코드를 통해 보완됨
            var fixValue =
                _platformTrigger.transform.InverseTransformPoint(
                    _groundTrigger.transform.position);
            fixValue.z = 0;
            // This reverses the shift made on entry: the ground trigger's position in the platform
            // trigger's local space moves the body back down to ground level.
            otherRigidbody.transform.position += fixValue;
            
            // The indexer throws KeyNotFoundException if this GameObject was never recorded, so
            // attaching and recording must stay paired.
            _enteredObjects[otherCollider.gameObject].Dispose();
            _enteredObjects.Remove(otherCollider.gameObject);

            // Any pending activation or tween is stopped so that the release path alone decides
            // the signal and the height; a coroutine cannot start on an inactive object, which is
            // why activeInHierarchy is checked.
            if (_requestActivateCoroutine != null)
            {
                StopCoroutine(_requestActivateCoroutine);
            }

            if (_platformTransitionCoroutine != null)
            {
                StopCoroutine(_platformTransitionCoroutine);
            }

            if (gameObject.activeInHierarchy)
            {
                _platformTransitionCoroutine = StartCoroutine(ReleaseTransition());
            }
        }

        private void ActivateByManaFlame(ObjectGrabber objectGrabber, GrabbableObject grabbableObject)
        {
            // Only a snapped object with a ManaFlameController arms the button; RequestActivate
            // then sends the signal only if the weight already meets the threshold.
            if (grabbableObject.TryGetComponent(out ManaFlameController manaFlameController))
            {
                manaFlameController.OnSnap();
                _hasManaFlame = true;
                _animator.SetBool(_hasManaFlameHash, true);
                _manaFlamePartSnapper.gameObject.SetActive(false);
                _requestActivateCoroutine = StartCoroutine(RequestActivate());
            }
        }

        private void StartPressTransition()
        {
            if (_platformTransitionCoroutine != null)
            {
                StopCoroutine(_platformTransitionCoroutine);
            }
            _platformTransitionCoroutine = StartCoroutine(PressTransition());
        }

        private void StartReleaseTransition()
        {
            if (_platformTransitionCoroutine != null)
            {
                StopCoroutine(_platformTransitionCoroutine);
            }
            _platformTransitionCoroutine = StartCoroutine(ReleaseTransition());
        }

        /// <summary>
        /// Moves the platform to the weight-based height and then checks for activation; does
        /// nothing after Disappear.
        /// </summary>
        private IEnumerator PressTransition()
        {
            if (_isDisappeared)
            {
                yield break;
            }
            
            yield return TransitionInternal();
            yield return RequestActivate();
        }

        private IEnumerator ReleaseTransition()
        {
            if (_isDisappeared)
            {
                yield break;
            }
            
            // Turns the button off only if it was pressed and the remaining weight falls short.
            // For example, threshold 2 with one plain body left gives weight 1, so the signal goes
            // off before the platform rises.
            if (_isPressed && CalculateWeight() < _thresholdWeight)
            {
                _isPressed = false;
                _animator.SetBool(_isPressedHash, false);
                
                if (_hasSignalOn)
                {
                    _hasSignalOn = false;
                    TransmitSignal(false, _signalType);
                }
            }
            
            yield return TransitionInternal();
            yield return RequestActivate();
        }

        /// <summary>
        /// Kills earlier tweens on the platform body so only one drives it, then returns a wait for
        /// the new tween. Start and stop events fire only when the height changes, so none fire
        /// when the current y already equals the destination.
        /// </summary>
        private YieldInstruction TransitionInternal()
        {
            _movingPlatformArea.Rigidbody.DOKill();
            
            var destination = GetDestinationY();
            var currentValue = _movingPlatformArea.Rigidbody.position.y;
            var isGoingUp = currentValue < destination;
            var isGoingDown = currentValue > destination;
            
            if (isGoingUp)
            {
                _onGoingUpStarted?.Invoke(this);
            }
            else if (isGoingDown)
            {
                _onGoingDownStarted?.Invoke(this);
            }
            
            // Runs in the fixed update so the Rigidbody2D moves in step with physics.
            return _movingPlatformArea.Rigidbody
                .DOMoveY(destination, _buttonMoveDuration)
                .SetEase(_buttonMoveEase)
                .SetUpdate(UpdateType.Fixed)
                .OnComplete(() =>
                {
                    if (isGoingUp)
                    {
                        _onGoingUpStopped?.Invoke(this);
                    }
                    else if (isGoingDown)
                    {
                        _onGoingDownStopped?.Invoke(this);
                    }
                })
                .WaitForCompletion();
        }

        /// <summary>
        /// CalculateWeight is capped at the threshold, so this check passes only when the weight
        /// equals it. The signal goes on after the TurnOn and Activate animator waits, and only
        /// once until a release clears _hasSignalOn.
        /// </summary>
        private IEnumerator RequestActivate()
        {
            if (CalculateWeight() >= _thresholdWeight)
            {
                _isPressed = true;
                if (_hasManaFlame && !_isDisappeared)
                {
                    yield return Co();
                }
            }
            
            IEnumerator Co()
            {
                yield return _animator.WaitForCompletion("TurnOn");
                _animator.SetBool(_isPressedHash, true);
                yield return _animator.WaitForCompletion("Activate");
                if (_hasSignalOn == false)
                {
                    _hasSignalOn = true;
                    TransmitSignal(true, _signalType);
                }
            }
        }

        /// <summary>
        /// Marks the button as gone so that press and release transitions exit early, and sets the
        /// flame flag so a save records it. It then lowers the platform to ground height while the
        /// disappear object runs its own disappearance.
        /// </summary>
        public void Disappear()
        {
            _isDisappeared = true;
            _hasManaFlame = true;
            
            _hasSignalOn = false;
            _manaFlamePartSnapper.gameObject.SetActive(false);
            
            _disappearCoroutine = StartCoroutine(Co());
            
            IEnumerator Co()
            {
                _disappearObject.Disappear();
                
                yield return _movingPlatformArea.Rigidbody
                    .DOMoveY(_groundTrigger.transform.position.y, _buttonMoveDuration)
                    .SetUpdate(UpdateType.Fixed)
                    .WaitForCompletion();
                
                // 안정성 확보
                yield return _disappearObject.WaitForDisappear();
            }
        }

        /// <summary>
        /// Yields the stored coroutine; before Disappear is called this is null, which Unity treats
        /// as a one-frame wait.
        /// </summary>
        public IEnumerator WaitForDisappear()
        {
            yield return _disappearCoroutine;
        }
        
        public void DisappearImmediately()
        {
            _isDisappeared = true;
            _hasManaFlame = true;
            _manaFlamePartSnapper.gameObject.SetActive(false);
            
            // Moves the Rigidbody2D found on or above the platform area straight to the ground
            // trigger's position, without a tween.
            if (_movingPlatformArea.GetComponentInParent<Rigidbody2D>() is { } rigidbody2D)
            {
                rigidbody2D.position = _groundTrigger.transform.position;
            }
            
            _disappearObject.DisappearImmediately();
        }

        /// <summary>
        /// Only a true flag is applied, showing the lit idle state and hiding the snap area; a
        /// false flag leaves the current state as it is.
        /// </summary>
        public void ApplyFromSaveData(SignalButtonSaver.SaveData saveData)
        {
            _hasManaFlame = saveData.HasManaFlame;
            if (_hasManaFlame)
            {
                _animator.SetBool(_hasManaFlameHash, true);
                _animator.Play("On_Idle");
                _manaFlamePartSnapper.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Steps from the origin toward the ground trigger by weight: with origin y 3, ground y 0
        /// and threshold 3, the unit is -1, so weight 1 targets y 2 and weight 3 reaches the
        /// ground.
        /// </summary>
        private float GetDestinationY()
        {
            var start = _movingPlatformAreaOriginPosition!.Value.y;
            var end = _groundTrigger.transform.position.y;
            var unitY = GetUnitY(start, end);

            start += unitY * CalculateWeight();
            
            return start;
        }

        private int CalculateWeight()
        {
            // Each recorded body counts 1. A mounted driver counts 0 and is skipped; otherwise an
            // active bulk-up effect and a held object meeting the weight condition each add 1, so
            // one body can count up to 3 before the cap.
            var returnValue = _enteredObjects.Count;

            foreach (var (_, id) in _enteredObjects)
            {
                var status = id.StatusEffectHandler;
                var objectGrabber = id.Grabber;
                var driver = id.Driver;

                if (driver && driver.IsMounted)
                {
                    returnValue--;
                    continue;
                }

                if (status && status.Get(_bulkUpStatusEffectDefinition) is { Duration: > 0 })
                {
                    returnValue++;
                }
                
                if (objectGrabber && objectGrabber.GrabbingObject && _weightObjectCondition.IsSatisfied(objectGrabber, objectGrabber.GrabbingObject))
                {
                    returnValue++;
                }
            }
            
            // Capped at the threshold so the platform never moves past ground height.
            return Mathf.Min(returnValue, _thresholdWeight);
        }

        private float GetUnitY(float start, float end)
        {
            return (end - start) / _thresholdWeight;
        }
        
        /// <summary>
        /// Relays this GameObject's 2D trigger enter and exit callbacks as events, so the button
        /// can listen to a collider that sits on another object.
        /// </summary>
        private class TriggerChecker : MonoBehaviour
        {
            public event Action<Collider2D> OnTriggerEntered;
            public event Action<Collider2D> OnTriggerExited;
            
            private void OnTriggerEnter2D(Collider2D other) => OnTriggerEntered?.Invoke(other);
            private void OnTriggerExit2D(Collider2D other) => OnTriggerExited?.Invoke(other);
        }
    }
}
