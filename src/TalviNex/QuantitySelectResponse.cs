/*
 * A quantity dialog built on QuantitySelector that callers poll. Open resets Selection and focuses
 * the first control, the confirm and cancel handlers set Selection, and the caller reads Selection
 * and Quantity before calling Close, which resets Selection again. An optional input delay after
 * opening drops confirm or cancel input that arrives too soon.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    public class QuantitySelectResponse : QuantitySelector
    {
        [SerializeField] private Selectable _firstSelection;
        
        [SerializeField] private UnityEvent OnOpen;
        [SerializeField] private UnityEvent OnClose;
        
        [SerializeField] private bool _useInputDelay = true;
        private readonly DelayForSeconds _userInputDelay = new DelayForSeconds();
        
        public enum UserSelection
        {
            NotSelectedYet,
            Confirm,
            Cancel
        }

        public Selectable FirstSelection => _firstSelection;
        
        public UserSelection Selection;
        
        /// <summary>
        /// Counts as open only when active itself and in the hierarchy, so an inactive parent makes
        /// it count as closed.
        /// </summary>
        public bool IsOpened => gameObject.activeSelf && gameObject.activeInHierarchy;
        public bool IsClosed => !IsOpened;
        
        public void Open()
        {
            Selection = UserSelection.NotSelectedYet;
            gameObject.SetActive(true);
            
            EventSystem.current.SetSelectedGameObject(_firstSelection.gameObject);
            
            OnOpen.Invoke();
            
            if(_useInputDelay)
                _userInputDelay.Apply(this, DialogueController.Instance? DialogueController.Instance.ResponseInputDelay : 0.5f);
        }

        public void Close()
        {
            // The delay that Open armed is released before hiding.
            if(_useInputDelay)
                _userInputDelay.Release(this);
            Selection = UserSelection.NotSelectedYet;
            EventSystem.current.SetSelectedGameObject(null);
            gameObject.SetActive(false);
            OnClose.Invoke();
        }

        public void SetAsConfirm()
        {
            // Ignored while the delay runs, when the delay is enabled; SetAsCancel follows the
            // same rule.
            if(_useInputDelay && _userInputDelay)
                return;
            Selection = UserSelection.Confirm;
        }

        public void SetAsCancel()
        {
            if(_useInputDelay && _userInputDelay)
                return;
            Selection = UserSelection.Cancel;
        }

    }
}
