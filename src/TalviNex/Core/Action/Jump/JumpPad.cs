/*
 * Runs a jump pad. TryJump finds the jumper's IJumpMessageHandler, picks success or failure
 * JumpData using the optional condition checker, and starts a coroutine that sends that data with
 * ExecuteEvents. The jumper calls back twice. The ready callback lets the coroutine fire the pad
 * animator's Success or Failure trigger. The finish callback clears the busy flag, updates the
 * destination indicator and raises the matching UnityEvent. _isJumping blocks overlapping jumps
 * and indicator changes until that finish callback runs.
 */
using System.Collections;
using TalviNex.Utility;
using NaughtyAttributes;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace TalviNex.Core.Action.Jump
{
    /// <summary>
    /// 플레이어가 사용할 수 있는 점프대 기능 클래스입니다. <br/>
    /// 점프 메시지를 받은 오브젝트에게 <see cref="JumpData"/>를 전송하고 오브젝트는 전달받은 정보로 점프를 수행하는 구조를 갖습니다. <br/>
    /// 점프를 수행할 수 없을 경우에는 1칸만 이동하고 제자리로 돌아오게 됩니다. <br/>
    /// </summary>
    public class JumpPad : MonoBehaviour
    {
        /// <summary>
        /// Filled in OnValidate from the child tagged JumpDestination. Its position is the success
        /// landing point, and its active state doubles as the destination indicator.
        /// </summary>
        [field: SerializeField, ReadOnly] public Transform Destination { get; private set; }
        [field: SerializeField] public Animator BodyAnimator { get; private set; }
        
        [SerializeField] private JumpConditionChecker _conditionChecker;
        
        [Foldout("점프 성공 데이터")]
        [SerializeField] private float _successJumpPower;
        [Foldout("점프 성공 데이터")]
        [SerializeField] private float _successDuration;
        [Foldout("점프 성공 데이터")]
        [SerializeField] private Ease _successEasingCurve;
        
        [Foldout("점프 실패 데이터")]
        [SerializeField] private float _failureJumpPower;
        [Foldout("점프 실패 데이터")]
        [SerializeField] private float _failureDuration;
        [Foldout("점프 실패 데이터")]
        [SerializeField] private Ease _failureEasingCurve;

        [SerializeField] private SpriteRenderer _bodySpriteRenderer;
        [InfoBox("0번 인덱스부터 차례로 0, 45, 90 ... 315도에 대응합니다.\n" +
                 "각도는 동쪽을 0도로 하여 반시계 방향으로 45도씩 증가합니다.")]
        [SerializeField] private Sprite[] _spritesByDirection;
        
        [SerializeField] private UnityEngine.Events.UnityEvent OnJumpStarted;
        [SerializeField] private UnityEngine.Events.UnityEvent OnJumpSuccessed;
        [SerializeField] private UnityEngine.Events.UnityEvent OnJumpFailed;
        
        /// <summary>
        /// Pad-to-destination direction, computed in Awake and sent with every jump.
        /// </summary>
        private Vector2 _lookDirection;
        /// <summary>
        /// Set when TryJump starts a jump, and cleared only by the jumper's finish callback or when
        /// no handler is found.
        /// </summary>
        private bool _isJumping;

        /// <summary>
        /// Properties rather than fields, so each read builds fresh data from the current
        /// destination position and look direction.
        /// </summary>
        private JumpData _successData => new(Destination.position, _lookDirection, _successJumpPower,
            _successDuration, _successEasingCurve);
        
        /// <summary>
        /// A null destination tells the receiver to use its own position as the landing point.
        /// </summary>
        private JumpData _failureData => new(null, _lookDirection, _failureJumpPower,
            _failureDuration, _failureEasingCurve);

        /// <summary>
        /// Editor-time auto-wiring. A missing destination child logs an error and returns before
        /// the animator lookup.
        /// </summary>
        private void OnValidate()
        {
            // 도착지 설정
            if (Destination == null)
            {
                Transform destination = transform.FindChildWithTag("JumpDestination");

                if (destination != null)
                {
                    Destination = destination;
                }
                else
                {
                    Debug.LogError("[점프대] 점프대 하위에 목적지 태그(JumpDestination)를 가진 오브젝트가 존재하지 않습니다.", this);
                    return;
                }
            }
            
            // 애니메이터 오브젝트 설정
            if (BodyAnimator == null)
            {
                BodyAnimator = GetComponentInChildren<Animator>();

                if (!BodyAnimator)
                {
                    Debug.LogError("[점프대] Animator 컴포넌트를 찾을 수 없습니다.", this);
                }
            }
        }
        
        public void TryJump(GameObject jumperObject, string message)
        {
            // Ignore new requests until the current jump's finish callback runs.
            if (_isJumping) return;
            _isJumping = true;
            
            // Searches the children of the object FindObjectParent returns, not jumperObject
            // itself.
            IJumpMessageHandler jumpMessageHandler = jumperObject.transform.FindObjectParent().GetComponentInChildren<IJumpMessageHandler>();

            // 점프자가 점프 메시지 처리 객체가 없는 경우 조기 반환
            if (jumpMessageHandler == null)
            {
                // Reset so the pad is not left locked when the jumper cannot handle jumps.
                _isJumping = false;
                return;
            }
            
            JumpData finalData = _successData;
            
            // 점프 조건이 어긋나면 점프에 실패한 것처럼 데이터 값을 변경.
            if (_conditionChecker && !_conditionChecker.CanJump(jumperObject, Destination.position))
            {
                finalData = _failureData;
            }

            // ExecuteEvents later runs on this GameObject's IJumpMessageHandler components.
            StartCoroutine(Jump(jumpMessageHandler.gameObject, finalData));
        }

        public void ShowDestinationIndicator()
        {
            if (_isJumping) return;
            Destination.gameObject.SetActive(true);
        }

        public void HideDestinationIndicator()
        {
            if (_isJumping) return;
            Destination.gameObject.SetActive(false);
        }

        private IEnumerator Jump(GameObject jumperObject, JumpData data)
        {
            // Flipped by the jumper's ready callback; the coroutine waits on it before animating
            // the pad.
            bool readyForShoot = false;
            
            // The event data is null because the lambda discards it.
            ExecuteEvents.Execute(jumperObject, null, (IJumpMessageHandler jumper, BaseEventData _) =>
            {
                jumper.Jump(data, () => readyForShoot = true,() =>
                {
                    // Success data always carries a destination and failure data carries null, so
                    // value equality with freshly built failure data tells the two apart.
                    bool isSuccessed = !data.Equals(_failureData);
                    // Cleared before the indicator calls below, because they return early while a
                    // jump is in progress.
                    _isJumping = false;
                    
                    if (isSuccessed)
                    {
                        HideDestinationIndicator();
                        OnJumpSuccessed.Invoke();
                    }
                    else
                    {
                        ShowDestinationIndicator();
                        OnJumpFailed.Invoke();
                    }
                    
                });
            });

            // Raised after the message is sent, so it follows any OnStartJump handlers the jumper
            // runs synchronously.
            OnJumpStarted.Invoke();
            
            // Checked every frame; if the jumper never signals ready, the trigger below is never
            // set.
            yield return new WaitUntil(() => readyForShoot);
            // The trigger names must match parameters on the pad's animator.
            BodyAnimator.SetTrigger(data.Equals(_failureData) ? "Failure" : "Success");
        }
        
        private void Awake()
        {
            // Run at startup so jumps carry a look direction and the animator faces the
            // destination.
            SyncLookDirection();
        }

        [Button("도착지 바라보기")]
        private void SyncLookDirection()
        {
            // Normalized pad-to-destination vector; its reduced 2D form drives the animator's Look
            // X and Look Y floats.
            Vector3 lookDirectionVec = (Destination.position - transform.position).normalized;
            _lookDirection = Utility.Utility.DirectionNormalize(lookDirectionVec, out _);
            BodyAnimator.SetFloat("Look X", _lookDirection.x);
            BodyAnimator.SetFloat("Look Y", _lookDirection.y);
        }
    }
}
