/*
 * While enabled, binds three actions of the UI.GridBuildingCatalog map and forwards each performed
 * action as an event to the currently selected UI object. Only components on that object that
 * implement the matching handler interface receive it.
 */
using TalviNex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace TalviNex.GridBuildingSystem.UI
{
    public class GridBuildingUIInputController : MonoBehaviour
    {
        /// <summary>
        /// Holds the bindings made in OnEnable so OnDisable can remove the same ones.
        /// </summary>
        private readonly InputActionBinder _binder = new();

        private void OnEnable()
        {
            _binder.Bind(("UI.GridBuildingCatalog/ToggleFilter", OnToggleFilter),
                         ("UI.GridBuildingCatalog/PropToItem", OnPropToItem),
                         ("UI.GridBuildingCatalog/ResetFilter", OnResetFilter));
        }

        private void OnDisable()
        {
            _binder.Unbind();
        }

        /// <summary> 過濾選單的開關按鍵訊息。 </summary>
        private void OnToggleFilter(InputAction.CallbackContext context)
        {
            // Checking performed ignores the started and canceled phases, so one press sends one
            // message.
            if (context.performed)
            {
                // Each message gets a fresh BaseEventData bound to the current EventSystem.
                ExecuteEvents.Execute<IPropFilterToggleHandler>(
                    EventSystem.current.currentSelectedGameObject,
                    new(EventSystem.current),
                    (handler, data) => handler.OnToggleFilter(data));
            }
        }

        /// <summary> 轉交該家具 UI 左鍵所有權給道具欄位。 </summary>
        private void OnPropToItem(InputAction.CallbackContext context)
        {
            if (context.performed)
            {
                ExecuteEvents.Execute<IPropToItemHandler>(
                    EventSystem.current.currentSelectedGameObject,
                    new(EventSystem.current),
                    (handler, data) => handler.OnPropToItem(data));
            }
        }

        /// <summary> 重置過濾選單的按鍵訊息。 </summary>
        private void OnResetFilter(InputAction.CallbackContext context)
        {
            if (context.performed)
            {
                ExecuteEvents.Execute<IPropFilterResetHandler>(
                    EventSystem.current.currentSelectedGameObject,
                    new(EventSystem.current),
                    (handler, data) => handler.OnResetFilter(data));
            }
        }
    }
}
