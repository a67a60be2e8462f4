/*
 * Slides the player across icy ground in the direction of the last movement input until something
 * blocks the way. BindTarget starts sliding from the current input, finds the player's animator
 * and collider, and subscribes to movement attempts and to the sleep fade-out. Each physics step
 * probes ahead with a slightly shrunken copy of the player's capsule and stops on any foreign
 * obstacle, and collisions on the same z layer also stop the slide. While sliding, the puzzle is
 * paused and player input is off. A new movement attempt picks a new direction and starts sliding
 * again, and the sleep fade-out ends sliding and destroys this component.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem;
using TalviNex.Input;
using TalviNex.Layered2DSystem;
using UnityEngine;

namespace TalviNex.Puzzles.StarSeaCave
{
    /// <summary>
    /// 빙판 길에서 플레이어를 미끄러지게 합니다.
    /// </summary>
    public class PlayerIcyRoadMover : IcyRoadMoverBase
    {
        /// <summary>
        /// Reused each physics step so the overlap query does not allocate a new list.
        /// </summary>
        private readonly List<Collider2D> _resultColliders = new(); // 검출된 콜라이더들

        private readonly int _lookXHash = Animator.StringToHash("Look X");
        private readonly int _lookYHash = Animator.StringToHash("Look Y");

        private PlayerInputController _playerInputController;

        private Animator _playerAnimator;
        private CapsuleCollider2D _playerCollider;

        private ContactFilter2D _obstacleContactFilter;

        private Vector2 _previousPosition;

        /// <summary>
        /// Not read in this class.
        /// </summary>
        private float _stoppedTimeDelta;

        private void FixedUpdate()
        {
            // Outside a slide the rigidbody is left to normal movement.
            if (IsSlipping == false) return;

            Vector2 colliderCenter = _playerCollider.transform.TransformPoint(_playerCollider.offset);
            // The capsule size is scaled to world units so the probe matches what the player
            // actually occupies.
            Vector2 size = Vector2.Scale(_playerCollider.size, _playerCollider.transform.lossyScale);
            CapsuleDirection2D direction = _playerCollider.direction;
            float angle = _playerCollider.transform.eulerAngles.z;

            // Probes at the next position with 90% of the size: a 1 × 2 capsule is tested as 0.9 ×
            // 1.8, with the z position passed to the layered physics query.
            Layered2DPhysics.OverlapCapsule(transform.position.z, _moveDelta + colliderCenter, size * 0.9f,
                direction, angle, _obstacleContactFilter, _resultColliders);

            // Colliders under the player's own root are skipped so the player's child colliders do
            // not stop the slide.
            if (_resultColliders.Any(x => x && x.transform.root != _playerCollider.transform.root))
            {
                IsSlipping = false;
                return;
            }

            Vector2 positionToMove = _rigidbody.position + _moveDelta;

            _rigidbody.MovePosition(positionToMove);
        }

        private void OnDisable()
        {
            // Removes the movement handler when the component is disabled or destroyed, including
            // after Destroy(this) at sleep.
            if (_playerInputController)
            {
                _playerInputController.OnTryMovement -= PlayerInputController_OnTryMovement;
            }
        }

        /// <summary>
        /// Slipping starts right away, using the normalized current movement input as the
        /// direction.
        /// </summary>
        public PlayerIcyRoadMover BindTarget(PlayerInputController playerInputController)
        {
            IsSlipping = true;

            _playerInputController = playerInputController;
            _direction = playerInputController.MovementInputAmount.normalized;

            _playerAnimator = PlayerCharacterFinder.GetComponentOfPC<Animator>();
            PlayerCharacterFinder.GetComponentOfPC<Grabbing.ObjectGrabber>();
            _playerCollider = PlayerCharacterFinder.GetComponentOfPC<CapsuleCollider2D>();

            playerInputController.OnTryMovement += PlayerInputController_OnTryMovement;
            // The sleep fade-out handler removes itself, so this subscription lasts only until the
            // first fade-out.
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut += SleepCoroutineEvent_OnBeginFadeOut;

            // Only objects on the Entity and Obstacle layers count as blockers for the forward
            // probe.
            _obstacleContactFilter = new ContactFilter2D
            {
                useLayerMask = true,
                layerMask = LayerMask.GetMask("Entity", "Obstacle")
            };

            return this;
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            // Collisions count only when both sides share a z value, which keeps colliders on
            // other layers from stopping the slide.
            bool isSameZ = Mathf.Approximately(other.collider.transform.position.z, transform.position.z);

            if (isSameZ == false) return;

            IsSlipping = false;
        }

        /// <summary>
        /// Puzzle pause and input blocking are tied to the slide, so each start must be balanced by
        /// a stop to keep the pause count even.
        /// </summary>
        protected override void OnSlippingChanged()
        {
            if (IsSlipping)
            {
                // Cancels any hold in progress before the slide takes control of the player.
                EventHandler.ExecuteEvent("HoldCancel");

                StarSeaCavePuzzlePauseManager.Pause(this);

                GameInputManager.DeactivatePlayerInput();
            }
            else
            {
                StarSeaCavePuzzlePauseManager.Resume(this);

                GameInputManager.ActivatePlayerInput();
            }
        }

        private void PlayerInputController_OnTryMovement()
        {
            // Movement is read from the current action map, not from the controller's stored
            // amount.
            var userAction = GameInputManager.PlayerInput.currentActionMap.FindAction("Movement");

            _direction = userAction.ReadValue<Vector2>().normalized;

            // The animator look parameters turn the player to face the new slide direction.
            _playerAnimator.SetFloat(_lookXHash, _direction.x);
            _playerAnimator.SetFloat(_lookYHash, _direction.y);

            IsSlipping = true;
        }

        private System.Collections.IEnumerator SleepCoroutineEvent_OnBeginFadeOut()
        {
            IsSlipping = false;

            SleepCoroutineEvent.Coroutine_OnBeginFadeOut -= SleepCoroutineEvent_OnBeginFadeOut;

            // Only this component is destroyed, so the player object stays.
            Destroy(this);

            yield break;
        }
    }
}
