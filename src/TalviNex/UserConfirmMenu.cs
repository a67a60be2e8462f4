/*
 * Yes/No confirmation menu. Open resets the selection, shows the menu and focuses its first
 * button, and the chosen answer is left in Selection for the caller to read.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    public class UserConfirmMenu : MonoBehaviour
    {
        public enum UserSelection
        {
            None,
            Yes,
            No
        }

        [SerializeField]
        Selectable _firstSelection;

        public Selectable FirstSelection => _firstSelection;

        public UserSelection Selection;

        /// <summary>
        /// True only when the menu and all its parents are active.
        /// </summary>
        public bool IsOpened => gameObject.activeSelf && gameObject.activeInHierarchy;
        public bool IsClosed => !IsOpened;

        readonly DelayForSeconds _userInputDelay = new DelayForSeconds();

        public void Open()
        {
            Selection = UserSelection.None;
            gameObject.SetActive(true);
            EventSystem.current.SetSelectedGameObject(_firstSelection.gameObject);
            // Button presses are ignored for the dialogue controller's response delay, or for 0.5
            // seconds when no controller exists.
            _userInputDelay.Apply(this, DialogueController.Instance != null ? DialogueController.Instance.ResponseInputDelay : 0.5f);
        }

        public void Close()
        {
            _userInputDelay.Release(this);
            Selection = UserSelection.None;
            EventSystem.current.SetSelectedGameObject(null);
            gameObject.SetActive(false);
        }

        public void SelectYes()
        {
            if(_userInputDelay) return;
            Selection = UserSelection.Yes;
        }

        public void SelectNo()
        {
            if(_userInputDelay) return;
            Selection = UserSelection.No;
        }
    }
}
