/*
 * Routes manufacture UI input to the ManufactureUIController instances under the DefaultUI root.
 * OnEnable binds the submit, cancel and start actions, and OnDisable unbinds them. Start gathers
 * the controllers once, and the true flag also includes inactive ones so panels that are hidden at
 * that point are known. Cancel and start go to each controller whose IsOpened is true, while
 * submit goes to the selected UI object.
 */
using TalviNex.UI.Manufacture;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class ManufactureInputController : MonoBehaviour
    {
        private readonly InputActionBinder _inputActionBinder = new();

        private ManufactureUIController[] _uiControllers;

        private void OnEnable()
        {
            _inputActionBinder.Bind(
                ("UI.Manufacture/@Submit", OnSubmit),
                ("UI.Manufacture/@Cancel", OnCancel),
                ("UI.Manufacture/Start", OnStart)
            );
        }

        private void OnDisable()
        {
            _inputActionBinder.Unbind();
        }

        private void Start()
        {
            _uiControllers = UIManager
                .GetRootUI("DefaultUI")
                .GetUIControllers<ManufactureUIController>(true);
        }

        public void OnCancel(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                // There is no early exit, so if several controllers are open, each one receives
                // Cancel.
                foreach (var uiController in _uiControllers)
                {
                    if (uiController.IsOpened)
                        uiController.Cancel();
                }
            }
        }

        public void OnSubmit(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                // Same submit forwarding as the inventory controller, but without hold handling.
                ExecuteEvents.Execute(
                    EventSystem.current.currentSelectedGameObject,
                    new BaseEventData(EventSystem.current),
                    ExecuteEvents.submitHandler);
            }
        }

        public void OnStart(InputAction.CallbackContext value)
        {
            if (value.performed)
            {
                // Each open controller starts manufacturing, and closed ones are skipped.
                foreach (var uiController in _uiControllers)
                {
                    if (uiController.IsOpened)
                        uiController.StartManufacture();
                }
            }
        }
    }
}
