/*
 * Moves a barricade body up and down along local Y with a DOTween tween, and turns a blocking
 * collider on or off to match. The open position is the body's local Y captured in Awake, and the
 * closed position is that value plus _moveDistance. Open and Close tween when the object is active
 * in the hierarchy and snap straight to the target otherwise. OnDisable snaps the body back to the
 * configured starting state. When a grabbable rigidbody touches the barricade, a coroutine later
 * shifts it clear of the obstacle collider if the two still overlap.
 */
using DG.Tweening;
using NaughtyAttributes;
using TalviNex.Core.EventTriggerArea;
using TalviNex.Grabbing;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class Barricade : MonoBehaviour
    {
        private const string LABEL_OBSTACLE_COLLIDER = "장애물 콜라이더";

        [SerializeField, Label("이동할 Y 거리")]
        private float _moveDistance;

        [SerializeField, Label("닫은 채로 시작")]
        private bool _closeOnAwake;

        [SerializeField, Label("움직이는데 걸리는 시간")]
        private float _barricadeMoveDuration = 1f;

        [SerializeField, Label("기둥 움직이는 애니메이션의 Ease")]
        private Ease _barricadeMoveEase = Ease.Linear;

        [SerializeField, Label("바리케이드 몸통의 Transform"), Required]
        private Transform _barricadeBodyTransform;

        [SerializeField, Label(LABEL_OBSTACLE_COLLIDER)]
        private Collider2D _obstacleCollider;

        [SerializeField]
        [Label("움직이는 플랫폼")]
        private MovingPlatformArea _movingPlatformArea;

        [SerializeField, Label("열리는 것이 시작될 때")]
        private UnityEvent<Barricade> _onOpenStarted;

        [SerializeField, Label("열리는 것이 끝날 때")]
        private UnityEvent<Barricade> _onOpenStopped;

        [SerializeField, Label("닫히는 것이 시작될 때")]
        private UnityEvent<Barricade> _onCloseStarted;

        [SerializeField, Label("닫히는 것이 끝날 때")]
        private UnityEvent<Barricade> _onCloseStopped;

        /// <summary>
        /// Captured once in Awake before any move, so it is the open height, and every later open
        /// and close target is derived from it.
        /// </summary>
        private float _originLocalPositionY;

        private void Awake()
        {
            // Read before Close can run below; otherwise a closed position would be saved as the
            // open one.
            _originLocalPositionY = _barricadeBodyTransform.localPosition.y;

            if (_obstacleCollider)
            {
                // Starts disabled so the barricade only blocks while closed; Close turns it back
                // on when _closeOnAwake is set.
                _obstacleCollider.enabled = false;
            }

            if (_closeOnAwake)
            {
                Close();
            }
        }

        [Button("열기")]
        public void Open()
        {
            if (_obstacleCollider)
            {
                _obstacleCollider.enabled = false;
            }

            // When inactive in the hierarchy the body jumps straight to the target without
            // tweening, and the open events do not fire.
            if (gameObject.activeInHierarchy)
            {
                Transition(_originLocalPositionY, _onOpenStarted, _onOpenStopped);
            }
            else
            {
                SetTransformLocalPositionY(_originLocalPositionY);
            }
        }

        [Button("닫기")]
        public void Close()
        {
            if (_obstacleCollider)
            {
                _obstacleCollider.enabled = true;
            }

            // For example, an origin Y of 2 and a _moveDistance of -3 give a closed Y of -1, so
            // the sign of _moveDistance decides whether closing raises or lowers the body.
            var endValue = _originLocalPositionY + _moveDistance;

            if (gameObject.activeInHierarchy)
            {
                Transition(endValue, _onCloseStarted, _onCloseStopped);
            }
            else
            {
                SetTransformLocalPositionY(endValue);
            }
        }

        /// <summary>
        /// Kills any running tween, so its completion event never fires. It then snaps to the state
        /// the barricade starts in: closed if _closeOnAwake is set, open otherwise. Pending
        /// push-out coroutines are dropped as well.
        /// </summary>
        private void OnDisable()
        {
            _barricadeBodyTransform.DOKill();

            if (_closeOnAwake)
            {
                var endValue = _originLocalPositionY + _moveDistance;
                SetTransformLocalPositionY(endValue);
            }
            else
            {
                SetTransformLocalPositionY(_originLocalPositionY);
            }

            StopAllCoroutines();
        }

        private void Transition(float endValue, UnityEvent<Barricade> onStarted, UnityEvent<Barricade> onStopped)
        {
            // Killing first lets a new Open or Close interrupt a move in progress without the old
            // tween's OnComplete firing.
            _barricadeBodyTransform.DOKill();

            onStarted?.Invoke(this);
            _barricadeBodyTransform.DOLocalMoveY(endValue, _barricadeMoveDuration)
                .SetEase(_barricadeMoveEase)
                .OnComplete(() =>
                {
                    onStopped?.Invoke(this);
                });
        }

        private void SetTransformLocalPositionY(float localPositionY)
        {
            var localPosition = _barricadeBodyTransform.localPosition;
            localPosition.y = localPositionY;
            _barricadeBodyTransform.localPosition = localPosition;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            // Only contacts that have a rigidbody and carry a GrabbableObject are pushed out.
            if (!collision.rigidbody)
            {
                return;
            }

            if (!collision.gameObject.TryGetComponent<GrabbableObject>(out var grabbableObject))
            {
                return;
            }

            StartCoroutine(MovePosition(collision.rigidbody, collision.collider));
        }

        private IEnumerator MovePosition(Rigidbody2D targetRigidbody, Collider2D targetCollider)
        {
            // The overlap is measured two physics steps after the contact, not at the moment of
            // contact.
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            if (!_obstacleCollider)
            {
                Debug.LogError("[Barricade] 장애물 콜라이더이 없습니다.", this);
                yield break;
            }

            // Objects that the moving platform area reports as attached are left alone.
            if (_movingPlatformArea && _movingPlatformArea.IsAttached(targetCollider))
            {
                yield break;
            }

            var distance = Physics2D.Distance(_obstacleCollider, targetCollider);
            if (!distance.isOverlapped)
            {
                yield break;
            }

            // The distance is negative when overlapped, so toPull is negative and the subtraction
            // shifts the target along distance.normal by the overlap depth plus the default
            // contact offset. For example, a distance of -0.3 and an offset of 0.01 give a toPull
            // of -0.31 and a shift of 0.31.
            var toPull = distance.distance - Physics2D.defaultContactOffset;
            targetRigidbody.position -= toPull * distance.normal;
        }
    }
}
