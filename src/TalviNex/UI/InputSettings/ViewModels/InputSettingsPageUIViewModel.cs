/*
 * Runs the input settings page. When the page opens it remembers the current UI selection,
 * switches to the "UI" action map, and shows either the keyboard rebinding list or a separate
 * container for other devices, based on the first device of the player input. A control scheme
 * change repeats that choice. The cancel action goes through a save check: it refuses to close
 * while rebinds or load conflicts are pending, closes at once when nothing is unsaved, and
 * otherwise asks whether to apply or discard. While a popup is up, device switching is deferred
 * through BlockDeviceChange and replayed once the popup is dismissed. Closing restores the
 * previous action map and selection.
 */
using NaughtyAttributes;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;
using UnityEngine.Localization;
using UnityEngine.Serialization;

namespace TalviNex.UI.InputSettings.ViewModels {
    public class InputSettingsPageUIViewModel : PageUIViewModel<PageUIView> {
        [SerializeField]
        private InputActionReference _cancelInputActionReference;
        [SerializeField]
        [Label("세이브 확인 팝업 제목")]
        private LocalizedString _saveConfirmTitleText;
        [SerializeField]
        [Label("세이브 확인 팝업 내용")]
        private LocalizedString _saveConfirmContentText;
        [SerializeField]
        [Label("세이브 불가 팝업 제목")]
        private LocalizedString _saveNotAllowedTitleText;
        [SerializeField]
        [Label("세이브 불가 팝업 내용")]
        private LocalizedString _saveNotAllowedContentText;
        [SerializeField]
        private KeyGuideGroup _oneButtonPopupKeyGuideGroup;
        [SerializeField]
        private KeyGuideGroup _twoButtonPopupKeyGuideGroup;
        [SerializeField]
        private KeyGuideGroup _otherKeyGuideGroup;
        
        /// <summary>
        /// Captured when the page finishes opening and handed back to the EventSystem when it
        /// finishes closing, so focus returns to where it was.
        /// </summary>
        private GameObject _previousSelectable;
        private bool _blockDeviceChange = false;
        /// <summary>
        /// Set when a device change arrives while blocked, so the change can be replayed once the
        /// block is lifted.
        /// </summary>
        private bool _deviceDirty = false;

        public bool BlockDeviceChange
        {
            get => _blockDeviceChange;
            // Lifting the block replays at most one deferred change. It uses the player's current
            // first device, not the one that arrived while blocked. Example: the block is on, the
            // scheme switches to a gamepad and back, and the dirty flag is set; on false, the
            // keyboard that is current then is shown.
            set {
                _blockDeviceChange = value;
                if ( !value && _deviceDirty ) {
                    _deviceDirty = false;
                    InvokeChangeEvent( GameInputManager.PlayerInput.devices.FirstOrDefault() );
                }
            }
        }

        #region Fields
        [FormerlySerializedAs(oldName: "_keyGroupListUIViewModel")]
        [SerializeField]
        private KeyBindingGroupListUIViewModel _keyBindingGroupListUIViewModel;
        [SerializeField]
        private GameObject _keyboardContainer;
        [SerializeField]
        private GameObject _otherContainer;
        [SerializeField]
        private SelectableUiElement _otherContainerSelectable;
        [FormerlySerializedAs(oldName: "_keyGroupPassiveInputContextView")]
        [SerializeField]
        private PassiveInputContextUIView _keyBindingGroupPassiveInputContextView;
        #endregion

        #region Overrides
        protected override void BindViews()
        {
            base.BindViews();

            // These three subscriptions are undone in UnbindViews, and each pair must stay
            // symmetric so that no handler outlives the page.
            InputUser.onChange += OnChangeControlScheme;
            // Cancel from the non-keyboard container goes straight to CloseView and skips the save
            // and discard popups.
            _otherContainerSelectable.CancelEvent.AddListener(CloseView);
            _keyBindingGroupPassiveInputContextView.AddPressButtonEvent( _cancelInputActionReference, RequestCloseView);
        }
        protected override void UnbindViews()
        {
            base.UnbindViews();

            InputUser.onChange -= OnChangeControlScheme;
            _otherContainerSelectable.CancelEvent.RemoveListener(CloseView);
            _keyBindingGroupPassiveInputContextView.RemovePressButtonEvent( _cancelInputActionReference, RequestCloseView);
        }
        protected override void View_OnOpenCompleted( PageUIView sender ) {
            // Read before the action map switch and before InvokeChangeEvent moves the selection
            // to this page's own elements.
            _previousSelectable = EventSystem.current.currentSelectedGameObject;
            GameInputManager.SwitchCurrentActionMapWithBinding("UI", true);
            var device = GameInputManager.PlayerInput.devices.FirstOrDefault();
            InvokeChangeEvent(device);
        }
        protected override void View_OnCloseCompleted( PageUIView sender ) {
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            EventSystem.current.SetSelectedGameObject(_previousSelectable);
            _otherKeyGuideGroup.Hide();
        }

        private void RequestCloseView(PassiveInputProcessor passiveInputProcessor ) {
            // With pending rebinds or load conflict candidates there is nothing valid to save, so
            // the popup only acknowledges and the page stays open.
            if ( InputSettingsSetter.HasPendingRebind || InputSettingsSetter.HasLoadConflictCandidates ) {
                BlockDeviceChange = true;
                _oneButtonPopupKeyGuideGroup.Show();
                OneButtonPopup.Show(
                true,
                _saveNotAllowedContentText,
                buttonText: null,
                () => {
                    BlockDeviceChange = false;
                    _oneButtonPopupKeyGuideGroup.Hide();
                },
                _saveNotAllowedTitleText
            );
                return;
            }

            // With no unsaved changes the page closes without any popup.
            if ( InputSettingsSetter.HasUnsavedChanges == false ) {
                CloseView();
                return;
            }

            BlockDeviceChange = true;
            _twoButtonPopupKeyGuideGroup.Show();
            // The left button applies and closes. The right button discards and closes, unless
            // load conflict resolution is active.
            TwoButtonPopup.Show(
                true,
                _saveConfirmContentText,
                leftButtonText: null,
                () => {
                    _twoButtonPopupKeyGuideGroup.Hide();
                    // Applied before CloseView, because CloseView resets the draft whenever it
                    // still reports unsaved changes.
                    InputSettingsSetter.ApplyOverrides(true);
                    CloseView();
                    // Cleared after the close, so a device change deferred during the popup is
                    // replayed then.
                    BlockDeviceChange = false;
                },
                rightButtonText: null,
                () => {
                    // 로드 충돌 해결 팝업 체인으로 진입 중이면 draft를 유지한 채 닫지 않는다.
                    if ( InputSettingsSetter.IsLoadConflictResolutionActive ) {
                        _twoButtonPopupKeyGuideGroup.Hide();
                        BlockDeviceChange = false;
                        return;
                    }

                    _twoButtonPopupKeyGuideGroup.Hide();
                    // Draft discarded explicitly before closing.
                    InputSettingsSetter.ResetDraft();
                    CloseView();
                    BlockDeviceChange = false;
                },
                title: _saveConfirmTitleText
            );
        }

        private void CloseView()
        {
            // Every close path passes through here, so leftover draft edits are never kept when
            // the page closes.
            if ( InputSettingsSetter.HasUnsavedChanges ) {
                InputSettingsSetter.ResetDraft();
            }

            // The list is emptied before the view closes.
            _keyBindingGroupListUIViewModel.ClearList();
            _view.Close();
        }
        #endregion

        #region Callbacks

        private void OnChangeControlScheme(InputUser user, InputUserChange change, InputDevice device)
        {
            // Other InputUser changes are ignored. The device argument is not used; the first
            // device of the player input is taken instead.
            if ( change == InputUserChange.ControlSchemeChanged )
                InvokeChangeEvent( GameInputManager.PlayerInput.devices.FirstOrDefault() );
        }

        #endregion

        #region Feature Methods

        private void InvokeChangeEvent(InputDevice device)
        {
            // A missing device only logs a warning and leaves the containers as they are.
            if ( device == null )
            {
                Debug.LogWarning("[InputSettingsPageUIViewModel] Input Device가 null 입니다.", this);
                return;
            }

            // While blocked, only the flag is recorded and nothing on screen changes. The
            // BlockDeviceChange setter replays it later.
            if ( BlockDeviceChange ) {
                _deviceDirty = true;
                return;
            }

            // For a keyboard, the rebinding list is refreshed and given selection.
            if ( device is Keyboard ) {
                _otherKeyGuideGroup.Hide();
                _keyboardContainer.gameObject.SetActive(true);
                _otherContainer.gameObject.SetActive(false);
                _keyBindingGroupListUIViewModel.UpdateList();
                EventSystem.current.SetSelectedGameObject( _keyBindingGroupListUIViewModel.gameObject );
                return;
            }

            // For any other device, the other container takes over and the rebinding draft is
            // reset every time.
            _otherKeyGuideGroup.Show();
            _keyboardContainer.gameObject.SetActive(false);
            _otherContainer.gameObject.SetActive(true);
            InputSettingsSetter.ResetDraft();
            EventSystem.current.SetSelectedGameObject( _otherContainerSelectable.gameObject );
        }

        #endregion
    }

}
