/*
 * Opens and closes the settings menu. Opening switches input to the UI action map, remembers the
 * selected object and shows the first tab. Closing saves settings, restores that selection and the
 * previous action map, then hides the visual. _isOpened makes repeated Open or Close calls do
 * nothing. At Start the tab controller gets a callback that toggles between the targeted and
 * untargeted key-guide groups.
 */
#nullable disable warnings
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace TalviNex {
    public class SettingUI : MonoBehaviour
    {
        [SerializeField]
        SettingTabController _settingTabController;
        [SerializeField]
        GameObject _visual;

        [SerializeField]
        GameObject _targetedKeyGuideGroup;
        [SerializeField]
        GameObject _untargetedKeyGuideGroup;

        [SerializeField]
        UnityEvent _onOpen = new UnityEvent();
        [SerializeField]
        UnityEvent _onClose = new UnityEvent();


        bool _isOpened = false;
        GameObject _previousSelectable = null;

        public void Open() {
            if (_isOpened) return;

            GameInputManager.SwitchCurrentActionMapWithBinding("UI", true);

            // Captured before the menu takes selection, so Close can hand it back.
            _previousSelectable = EventSystem.current.currentSelectedGameObject;

            _visual.SetActive(true);
            _settingTabController.SelectTab(0);

            _isOpened = true;
            _onOpen.Invoke();
        }

        public void Close() {
            if (!_isOpened) return;

            SettingsManager.Save();

            EventSystem.current.SetSelectedGameObject(_previousSelectable);

            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();

            _visual.SetActive(false);

            _isOpened = false;
            _onClose.Invoke();
        }
        
        private void Start() {
            _settingTabController.Initialize(OnSettingMenuTargetAction);
            // Hidden at start so the menu only appears through Open.
            _visual.SetActive(false);
        }

        private void OnSettingMenuTargetAction(bool isTargeted) {
            _targetedKeyGuideGroup.SetActive(isTargeted);
            _untargetedKeyGuideGroup.SetActive(!isTargeted);
        }
    }
}
