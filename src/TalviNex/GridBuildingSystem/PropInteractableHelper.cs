/*
 * Advances the parent FunctionalPropStateHandler to its next state whenever the sibling
 * Interactable reports an interaction. Both references are found in OnValidate in the editor and
 * stored as hidden serialized fields. The listener is attached on enable and removed on disable,
 * so a disabled helper ignores interactions.
 */
using TalviNex.Interaction;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    [RequireComponent(typeof(Interactable))]
    public class PropInteractableHelper : MonoBehaviour
    {
        [SerializeField, HideInInspector]
        private Interactable _interactable;
        [SerializeField, HideInInspector]
        private FunctionalPropStateHandler _stateHandler;
        private void OnEnable()
        {
            _interactable.OnInteract.AddListener(OnInteract);
        }
        private void OnDisable()
        {
            _interactable.OnInteract.RemoveListener(OnInteract);
        }
        private void OnValidate()
        {
            if (!_interactable)
                _interactable = GetComponent<Interactable>();
            if (!_stateHandler)
                _stateHandler = GetComponentInParent<FunctionalPropStateHandler>();
        }
        private void OnInteract(GameObject interactor, string label)
        {
            _stateHandler.MoveNextState();
        }
    }
}
