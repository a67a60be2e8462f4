/*
 * Opens the inspector-assigned menu panel when the escape action is performed in the Playing,
 * Playing.BroomStick or Playing.ItemHold map. Actions are bound only while the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class MenuInputController: MonoBehaviour
    {
        [SerializeField]
        private UIPanel _menuUIPanel;
        
        private readonly InputActionBinder _inputActionBinder = new();

        private void Start()
        {
            // The panel is initialised once in Start, before OpenMenu can open it.
            _menuUIPanel.Initialize(null, false);
        }

        private void OnEnable()
        {
            _inputActionBinder.Bind(
                ("Playing/Escape(Menu)", OpenMenu),
                ("Playing.BroomStick/Escape(Menu)", OpenMenu),
                ("Playing.ItemHold/Escape(Menu)", OpenMenu)
            );
        }
        
        private void OnDisable()
        {
            _inputActionBinder.Unbind();
        }
        
        public void OpenMenu(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                // Only performed callbacks reach this check, so a paused game ignores the escape
                // press.
                if (PauseController.IsInputPaused)
                    return;
                
                _menuUIPanel.Open();
            }
        }
    }
}
