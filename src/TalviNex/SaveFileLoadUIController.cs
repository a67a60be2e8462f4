/*
 * Opens and closes the save-file list. While the list is open, input uses the UI action map;
 * closing restores both the previous map and the selected UI object. Opening starts a coroutine
 * that loads the slot data. When that finishes, the panel is filled and the first slot is
 * selected, or the list closes if loading failed. The open flag turns repeated Open or Close calls
 * into no-ops.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex
{
    /// <summary>
    /// The save list: reads the saves' metadata (SaveSlotDataLoader), builds the slots
    /// (SaveFileSlotPanel) and closes on cancel; its slots show the expired save popup through it.
    /// </summary>
    public class SaveFileLoadUIController : MonoBehaviour
    {
        [SerializeField] private SaveSlotDataLoader _saveSlotDataLoader;
        [SerializeField] private SaveFileSlotPanel _saveFileSlotPanel;
        [SerializeField] private GameObject _visual;
        [SerializeField] private OneButtonPopupHelper _saveFileExpiredPopup;
        [SerializeField] private UnityEvent _onOpen = new UnityEvent();
        [SerializeField] private UnityEvent _onClose = new UnityEvent();

        private bool _isOpened;
        /// <summary>
        /// Stored on open and selected again on close, so focus returns to where it was.
        /// </summary>
        private GameObject _previousSelectable;

        public bool IsOpened => _isOpened;

        public UnityEvent OnClose => _onClose;
        public OneButtonPopupHelper SaveFileExpiredPopup => _saveFileExpiredPopup;

        /// <summary>
        /// Opens the list at once, with no opening effect.
        /// </summary>
        public void OpenDirectly()
        {
            if (_isOpened) return;

            _isOpened = true;
            _previousSelectable = EventSystem.current ? EventSystem.current.currentSelectedGameObject : null;
            // Close undoes this by switching to the previous map, so the two calls must stay
            // paired; the _isOpened guards keep them one-to-one.
            GameInputManager.SwitchCurrentActionMapWithBinding("UI", true);
            _visual.SetActive(true);
            _onOpen.Invoke();
            // Slot data loads only after the list is shown, and the result arrives through
            // OnSaveSlotDataLoaded.
            StartCoroutine(_saveSlotDataLoader.LoadSaveSlotData(OnSaveSlotDataLoaded));
        }

        public void Close()
        {
            if (!_isOpened) return;

            _isOpened = false;
            _visual.SetActive(false);
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            if (EventSystem.current) EventSystem.current.SetSelectedGameObject(_previousSelectable);
            _onClose.Invoke();
        }

        private void OnSaveSlotDataLoaded(bool isLoaded)
        {
            if (!isLoaded)
            {
                // If loading fails, the list closes itself, which restores input and selection as
                // usual.
                Close();
                return;
            }

            // Close is passed in so the panel can close the list.
            _saveFileSlotPanel.SetUp(_saveSlotDataLoader.SlotData, _saveSlotDataLoader.InitialCount,
                _saveSlotDataLoader.PreloadSaveSlotData, Close);

            // Takes the first slot in hierarchy order; when there is none, the selection is left
            // as it was.
            var firstSlot = _saveFileSlotPanel.GetComponentInChildren<SaveFileSlot>();
            if (firstSlot && EventSystem.current)
            {
                EventSystem.current.SetSelectedGameObject(firstSlot.gameObject);
            }
        }
    }
}
