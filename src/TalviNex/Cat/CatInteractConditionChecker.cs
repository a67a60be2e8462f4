/*
 * Decides whether a cat's Interactable can be used: the cat needs friendship level 1 or higher, or
 * full friendship points, and interaction with the player must be unlocked. Start registers that
 * check as the interactable's predicate along with target and untarget listeners, and OnDestroy
 * removes them. The targeted event is forwarded only when the check passes; the untargeted event
 * is always forwarded.
 */
using TalviNex.Friendship;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Cat
{
    [RequireComponent(typeof(Interactable))]
    public class CatInteractConditionChecker : MonoBehaviour
    {
        [SerializeField] private Interactable _interactable;
        [SerializeField] private CatController _catController;
        [SerializeField] private UnityEvent OnTargeted = new();
        [SerializeField] private UnityEvent OnUntargeted = new();

        /// <summary>
        /// Checked afresh on every call, so it follows live friendship data. Example: level 0 with
        /// full points and interaction unlocked gives true.
        /// </summary>
        private bool _isInteractable => (_catController.CurrentFriendshipLevel >= 1 || FriendshipHandler.IsFriendshipPointFull(_catController.CatID)) && _catController.IsInteractionWithPlayerUnlocked;

        /// <summary>
        /// Fills the field in the editor from the same object; RequireComponent makes sure an
        /// Interactable exists there.
        /// </summary>
        private void OnValidate()
        {
            if (_interactable == null)
            {
                _interactable = gameObject.GetComponent<Interactable>();
            }
        }

        private void Start()
        {
            if (_interactable != null)
            {
                _interactable.IsCanInteract += InteractableCheck;
            }

            _interactable.TargetEvent.AddListener(InvokeOnTargetedEvent);
            _interactable.UntargetEvent.AddListener(InvokeOnUntargetedEvent);
        }

        private void OnDestroy()
        {
            if (_interactable != null)
            {
                _interactable.IsCanInteract -= InteractableCheck;
            }

            _interactable.TargetEvent.RemoveListener(InvokeOnTargetedEvent);
            _interactable.UntargetEvent.RemoveListener(InvokeOnUntargetedEvent);
        }

        private bool InteractableCheck(Interactor interactor)
        {
            return _isInteractable;
        }

        private void InvokeOnTargetedEvent(GameObject interactor)
        {
            if (_isInteractable)
            {
                OnTargeted?.Invoke();
            }
        }

        /// <summary>
        /// Forwarded without the check, so listeners still get the untarget event when the
        /// condition changed after targeting.
        /// </summary>
        private void InvokeOnUntargetedEvent()
        {
            OnUntargeted?.Invoke();
        }
    }
}
