/*
 * Moves whatever interacts with a linked Interactable onto a platform and raises UnityEvents for
 * entering, staying on and leaving it. Awake resolves missing references from children and
 * subscribes MoveInteractorToTargetPosition to the interactable's OnInteract event. That handler
 * either places the interactor at a fixed point or at the spot where a ray toward a target
 * collider hits it. It then makes the collision collider a trigger, grounds the Swimmer, and sets
 * the on-area flag. ExitPlatformArea undoes those steps, and the flag decides whether
 * InvokeOnAreaEvent or InvokeIdleEvent fires.
 */
using System;
using TalviNex.Interaction;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;

namespace TalviNex
{
    public class InteractablePlatformArea : MonoBehaviour
    {
        [SerializeField]
        private Interactable _interactable;
        [SerializeField]
        private Collider2D _collisionCollider;
        [SerializeField]
        private bool _useTargetPoint;
        [SerializeField, DisableIf("_useTargetPoint")]
        private Collider2D _targetSpace;
        [SerializeField, ShowIf("_useTargetPoint")]
        private Transform _targetPoint;
        [SerializeField, ShowIf("_useTargetPoint")]
        private Vector2 _targetPointDirection;
        [SerializeField]
        private UnityEvent _onIdleEvent = new UnityEvent();
        [SerializeField]
        private UnityEvent _onEnterAreaEvent = new UnityEvent();
        [SerializeField]
        private UnityEvent _onAreaEvent = new UnityEvent();
        [SerializeField]
        private UnityEvent _onExitAreaEvent = new UnityEvent();

        /// <summary>
        /// Hashed once and shared by all instances, so the animator parameters are not looked up by
        /// string on every call.
        /// </summary>
        private static readonly int
            _lookX = Animator.StringToHash("Look X"),
            _lookY = Animator.StringToHash("Look Y");

        private Swimmer _swimmer;
        private Animator _playerAnimator;

        /// <summary>
        /// Set on entry and cleared on exit; for any state, at most one of the area or idle events
        /// can fire.
        /// </summary>
        private bool _interactorOnPlatformArea = false;
        
        private void Awake()
        {
            if (_interactable == null)
            {
                _interactable = gameObject.GetComponentInChildren<Interactable>();
                // Unity's bool conversion of a component, so this also treats a destroyed object
                // as missing.
                if (_interactable == false)
                {
                    Debug.LogError(
                        $"[{nameof(InteractablePlatformArea)}] {typeof(Interactable)}이 자식 오브젝트에 존재하지 않습니다.", this);
                }
            }

            if (_collisionCollider == null)
            {
                _collisionCollider = gameObject.GetComponentInChildren<Collider2D>();
                if (_collisionCollider == false)
                {
                    Debug.LogError(
                        $"[{nameof(InteractablePlatformArea)}] {typeof(Collider2D)}가 자식 오브젝트에 존재하지 않습니다.", this);
                }
            }

            if (_targetSpace == null)
            {
                Debug.LogError($"[{nameof(InteractablePlatformArea)}] Target Space 가 입력되지 않았습니다.", this);
            }
            
            _interactable.OnInteract.AddListener(MoveInteractorToTargetPosition);
        }
        
        private void MoveInteractorToTargetPosition(GameObject interactor, string label = "")
        {
            Transform interactorTransform = interactor.transform.FindObjectParent();
            if (_useTargetPoint)
            {
                // Making the platform collider a trigger lets the interactor overlap it instead of
                // being pushed off when moved inside.
                _collisionCollider.isTrigger = true;
                _swimmer = interactorTransform.GetComponentInChildren<Swimmer>();
                _swimmer.SetGroundState(true);
                _playerAnimator = interactorTransform.GetComponentInChildren<Animator>();
                // Must run after the Animator lookup on the line above, or the look direction is
                // skipped.
                SetLookDirection();
                interactorTransform.position = _targetPoint.position;
                _interactorOnPlatformArea = true;
                _onEnterAreaEvent.Invoke();
            }
            else
            {
                Vector3 interactorPosition = interactorTransform.position;
                // Aims from the interactor at the target collider's center plus its offset; e.g.
                // interactor at (0,0) and target at (3,4) gives direction (0.6,0.8).
                Vector3 targetSpaceDirection = (_targetSpace.transform.position + (Vector3) _targetSpace.offset -
                                                interactorPosition)
                    .normalized;
                // Only hits within 10 units on the "Event" layer count, and only the one belonging
                // to _targetSpace is kept. Array.Find returns a default hit with a null collider
                // when none matches.
                RaycastHit2D raycast = Array.Find
                (
                    Physics2D.RaycastAll
                    (
                        interactorPosition, targetSpaceDirection,
                        10, LayerMask.GetMask("Event")
                    ),
                    x => x.collider == _targetSpace
                );
                // If no matching hit was found, the interactor is not moved and no enter event
                // fires.
                if (raycast.collider != null)
                {
                    _collisionCollider.isTrigger = true;
                    _swimmer = interactorTransform.GetComponentInChildren<Swimmer>();
                    _swimmer.SetGroundState(true);
                    // Places the interactor at the point where the ray met the target collider's
                    // edge, not at its center.
                    interactorTransform.position = raycast.point;
                    _interactorOnPlatformArea = true;
                    _onEnterAreaEvent.Invoke();
                }
            }
        }

        private void SetLookDirection()
        {
            // Skips silently when no Animator was found under the interactor.
            if (_useTargetPoint && _playerAnimator)
            {
                _playerAnimator.SetFloat(_lookX, _targetPointDirection.x);
                _playerAnimator.SetFloat(_lookY, _targetPointDirection.y);
            }
        }

        public void ExitPlatformArea()
        {
            _onExitAreaEvent.Invoke();
            
            // Covers an exit with no prior entry in this component by falling back to the player's
            // Swimmer.
            if(_swimmer == null)
                _swimmer = PlayerCharacterFinder.GameObject.GetComponentInChildren<Swimmer>();
            
            if(_swimmer)
                _swimmer.SetGroundState(false);
            
            // Restores solid collision that entry turned off.
            _collisionCollider.isTrigger = false;

            _interactorOnPlatformArea = false;
            _interactable.gameObject.SetActive(true); // 영역 재진입을 가능하게 재활성화
        }

        public void InvokeOnAreaEvent()
        {
            if (_interactorOnPlatformArea)
            {
                _onAreaEvent.Invoke();
            }
        }

        public void InvokeIdleEvent()
        {
            if (!_interactorOnPlatformArea)
            {
                _onIdleEvent.Invoke();
            }
        }
    }
}
