/*
 * Routes two encyclopedia actions, toggling recipe output and opening the remote page, to the
 * encyclopedia screen. Binding is not tied to enable or disable, so callers must invoke
 * BindInputAction and UnbindInputAction themselves. Start looks up EncyclopediaUI under the
 * DefaultUI root and then its remote page view, and both handlers rely on those lookups having
 * run. Both handlers let ActionPlayer.Skip consume the press before acting.
 */
using System;
using Opsive.Shared.Events;
using TalviNex.UI.Encyclopedia.Views;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class EncyclopediaInputController: MonoBehaviour
    {
        public event Action OnOpenEncyclopedia = () => { };
        public event Action OnCloseEncyclopedia = () => { };

        private readonly InputActionBinder _inputActionBinder = new();
        
        private EncyclopediaUI _uiController;
        private RemotePage_PageUIView _remotePageView;
        
        public void BindInputAction()
        {
            _inputActionBinder.Bind(
                ("UI.Encyclopedia/ToggleRecipeOutput", OnToggleRecipeOutput),
                ("UI.Encyclopedia/Open RemotePage", OnOpenRemotePage)
            );
        }
        
        public void UnbindInputAction()
        {
            _inputActionBinder.Unbind();
        }
        
        private void Start()
        {
            _uiController = UIManager.GetRootUI("DefaultUI")
                .GetUIController<EncyclopediaUI>();
            
            // Passing true includes inactive children, so the view is found even while hidden;
            // OnOpenRemotePage still checks activeSelf before opening it.
            _remotePageView = _uiController.GetComponentInChildren<RemotePage_PageUIView>(true);
        }
        
        private void OnToggleRecipeOutput(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                // A press that skips a playing UI action is consumed here and does not also send
                // the toggle event.
                if (_uiController.ActionPlayer.Skip())
                    return;
            
                Opsive.Shared.Events.EventHandler.ExecuteEvent("EncyclopediaToggleRecipeOutput");
            }
        }

        private void OnOpenRemotePage(InputAction.CallbackContext value)
        {
            // This check comes before the button read, so nothing happens while player input is
            // inactive.
            if (!GameInputManager.PlayerInput.inputIsActive)
                return;
            
            // The button value is read instead of the callback phase, so this acts in any phase
            // where the button reads as pressed.
            if (value.ReadValueAsButton())
            {
                if (!_uiController.CanOpenRemotePage() ||
                    !_remotePageView.gameObject.activeSelf)
                    return;
            
                if (_uiController.ActionPlayer.Skip())
                    return;
            
                _remotePageView.Open();
            }
        }
    }
}
