/*
 * Turns inventory input actions into inventory UI requests. While enabled, it binds the open
 * action in the Playing and Playing.Broomstick maps and the close action in the UI.NewInventory
 * map. OnSubmit and OnCancelInventory are public and are not bound here. Opening raises
 * OpenInventoryInput and then notifies UIInputControlForwardingObserver, while closing only
 * notifies. Start caches the inventory UI controller that OnSubmit and OnCancelInventory call.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;

namespace TalviNex
{
    public class InventoryInputController : MonoBehaviour
    {
        public event Action OpenInventoryInput = () => { };
        public event Action CloseInventoryInput = () => { };

        private readonly InputActionBinder _inputActionBinder = new();
        
        private RootUI _rootUI;
        private InventoryUIController _uiController;

        private void OnEnable()
        {
            // Both gameplay maps go to the same handler, so the inventory opens from either map.
            _inputActionBinder.Bind(
                ("Playing/Open Inventory", OnOpenInventory),
                ("Playing.Broomstick/Open Inventory", OnOpenInventory),
                ("UI.NewInventory/Close Inventory", OnCloseInventory)
            );
        }
        
        private void OnDisable()
        {
            _inputActionBinder.Unbind();
        }
        
        private void Start()
        {
            _rootUI = UIManager.GetRootUI("DefaultUI");
            _uiController = _rootUI.GetUIController<InventoryUIController>();
        }
        
        public void OnOpenInventory(InputAction.CallbackContext value)
        {
            // The pause check runs before the phase check, so every callback phase is dropped
            // while input is paused.
            if (PauseController.IsInputPaused)
                return;
            
            if (value.performed)
            {
                OpenInventoryInput();
                // Uses the same causer key as OnCloseInventory, so subscribers can pair an open
                // with its close.
                UIInputControlForwardingObserver
                    .NotifyOpen("DefaultUI/NewInventory");
            }
        }
        
        public void OnCloseInventory(InputAction.CallbackContext value)
        {
            if (PauseController.IsInputPaused)
                return;
            
            if (value.performed)
            {
                UIInputControlForwardingObserver
                    .NotifyClose("DefaultUI/NewInventory");
            }
        }
        
        public void OnSubmit(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                // A performed hold switches to slot arrange mode, and any other performed
                // interaction counts as a plain submit.
                if (value.interaction is HoldInteraction)
                {
                    _uiController.SetSlotArrangeMode();
                }
                else
                {
                    // The target is the EventSystem's currently selected object, and ExecuteEvents
                    // finds no handler when nothing is selected.
                    ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject,
                        new BaseEventData(EventSystem.current),
                        ExecuteEvents.submitHandler);
                }
            }
        }

        public void OnCancelInventory(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                _uiController.Cancel();
            }
        }
    }
}
