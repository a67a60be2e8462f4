/*
 * Routes input actions to the storage box screen and exposes that screen through a UI controller
 * interface. Actions are bound while the component is enabled and unbound when it is disabled.
 * Open passes the data to SetUp before opening. Show and Hide only toggle the canvas, without
 * closing the screen or resuming the game.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Interactions;
using InputSystem = UnityEngine.InputSystem;

namespace TalviNex
{
    public class ItemStorageBoxUIController : MonoBehaviour, IUIController
    {
        [SerializeField] private ItemStorageBoxUI _ui;
        [SerializeField] private Canvas _uiCanvas;

        private readonly InputActionBinder _inputActionBinder = new InputActionBinder();

        public bool IsOpened => _ui.IsOpened;

        private void OnEnable()
        {
            // These path strings must match actions in the storage box action map that the screen
            // switches to when it opens.
            _inputActionBinder.Bind(("UI.ItemStorageBox/@Submit", OnSubmit),
                ("UI.ItemStorageBox/MoveTab", OnMoveTab),
                ("UI.ItemStorageBox/ChangeFocus", OnChangeFocus));
        }

        private void OnDisable()
        {
            _inputActionBinder.Unbind();
        }

        public void Open(IUIData data = null)
        {
            // SetUp must come first, since Open registers handlers on the inventories that SetUp
            // stores.
            _ui.SetUp(data);
            _ui.Open();
        }

        void IUIController.ReceiveExtraData(IUIData extraData)
        {
            _ui.ReceiveExtraData(extraData);
        }

        public void Close()
        {
            _ui.Close();
        }

        public void Show()
        {
            _uiCanvas.enabled = true;
        }

        public void Hide()
        {
            _uiCanvas.enabled = false;
        }

        private void OnSubmit(InputSystem.InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                // A held submit on a slot sends SlotHoldEventData carrying the slot's sibling
                // index through the same submit handler. Holds on anything else are dropped.
                if (value.interaction is HoldInteraction)
                {
                    GameObject currentGameObject = EventSystem.current.currentSelectedGameObject;
                    if (currentGameObject != null && currentGameObject.TryGetComponent<IInventorySlotView>(out _))
                    {
                        ExecuteEvents.Execute(currentGameObject, new InventoryViewBase.SlotHoldEventData(
                            EventSystem.current, currentGameObject.transform.GetSiblingIndex()),
                            ExecuteEvents.submitHandler);
                    }
                }
                else
                {
                    // A plain press submits to whatever is selected, whether or not it is a slot.
                    ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject,
                        new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
                }
            }
        }

        private void OnMoveTab(InputSystem.InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                float axis2DValue = value.ReadValue<float>();
                // A positive value goes to the next page and a negative value to the previous one;
                // exactly zero does nothing.
                if (axis2DValue > 0.0f)
                {
                    _ui.MoveToNextPage();
                }
                else if (axis2DValue < 0.0f)
                {
                    _ui.MoveToPreviousPage();
                }
            }
        }

        private void OnChangeFocus(InputSystem.InputAction.CallbackContext value)
        {
            // Started and canceled phases are ignored; only the performed phase toggles focus.
            if (value.performed)
            {
                _ui.ChangeFocus();
            }
        }
    }
}
