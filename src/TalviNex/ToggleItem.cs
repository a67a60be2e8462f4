/*
 * Forwards toggle value changes and EventSystem select, deselect, submit and cancel events to
 * UnityEvents assigned in the inspector.
 */
#nullable disable warnings
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex {
    public class ToggleItem : MonoBehaviour,
        ISelectHandler,
        IDeselectHandler,
        ISubmitHandler,
        ICancelHandler
    {
        [SerializeField]
        UnityEvent _onSelected = new UnityEvent();
        [SerializeField]
        UnityEvent _onDeselected = new UnityEvent();

        [SerializeField]
        UnityEvent _onSelect = new UnityEvent();
        [SerializeField]
        UnityEvent _onDeselect = new UnityEvent();
        [SerializeField]
        UnityEvent _onSubmit = new UnityEvent();
        [SerializeField]
        UnityEvent _onCancel = new UnityEvent();

        /// <summary>
        /// Takes a toggle's new state: true fires _onSelected and false fires _onDeselected. These
        /// are separate from the focus events _onSelect and _onDeselect below.
        /// </summary>
        public void OnToggleValueChanged(bool value) {
            if (value) _onSelected.Invoke();
            else _onDeselected.Invoke();
        }
        
        /// <summary>
        /// Each handler below only relays its EventSystem event to the matching UnityEvent and
        /// ignores the event data.
        /// </summary>
        public void OnSelect(BaseEventData eventData) {
            _onSelect.Invoke();
        }

        public void OnDeselect(BaseEventData eventData) {
            _onDeselect.Invoke();
        }

        public void OnSubmit(BaseEventData eventData) {
            _onSubmit.Invoke();
        }

        public void OnCancel(BaseEventData eventData) {
            _onCancel.Invoke();
        }
    }
}
