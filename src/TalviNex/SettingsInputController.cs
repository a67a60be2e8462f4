/*
 * Turns horizontal "UI/Move" input into SelectLeft or SelectRight calls on whichever UIGroup the
 * EventSystem has selected, but only while the settings panel is active. The binding is made in
 * OnEnable and removed in OnDisable. OnEnable also looks up the EventSystem on the
 * GameInputManager object, replacing the serialized reference.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class SettingsInputController : MonoBehaviour
    {
        public EventSystem EventSystem;
        public GameObject SettingsPanel;

        /// <summary>
        /// Tracks the panel's own active flag, not whether it is active in the hierarchy.
        /// </summary>
        public bool IsUpdatingSettings { get { return SettingsPanel.activeSelf; } }

        public UIGroup CurrentUIGroup
        {
            get
            {
                // Returns null when nothing is selected or the selected object has no UIGroup.
                // This getter is evaluated again on each use.
                if (EventSystem.currentSelectedGameObject != null && EventSystem.currentSelectedGameObject.TryGetComponent(out UIGroup uiGroup))
                {
                    return uiGroup;
                }
                return null;
            }
        }

        private readonly InputActionBinder _inputActionBinder = new();


        private void OnEnable()
        {
            BindInputs();
            EventSystem = GameObject.Find("GameInputManager").transform.GetComponent<EventSystem>();
            if (EventSystem == null)
            {
                Debug.LogError($"[Event System Missing] 에러 : SettingInputController내에서 {nameof(EventSystem)}을 찾을 수 없습니다.", gameObject);
            }


        }

        private void OnDisable()
        {
            UnbindInputs();
        }

        private void BindInputs()
        {
            _inputActionBinder.Bind(
                ("UI/Move", OnMove));
        }

        private void UnbindInputs()
        {
            _inputActionBinder.Unbind();
        }

        public void OnMove(InputAction.CallbackContext value)
        {
            // Reacts only to the performed phase, so each press or stick push is handled once and
            // not again on release.
            if (value.performed)
            {
                if(IsUpdatingSettings)
                {
                    Vector2 movementDirection = value.ReadValue<Vector2>();

                    // The y value must be exactly 0, so diagonal input, such as a stick at (0.7,
                    // 0.1), changes nothing.
                    if (movementDirection.x < 0 && movementDirection.y == 0)
                        if(CurrentUIGroup)
                            CurrentUIGroup.SelectLeft();

                    if (movementDirection.x > 0 && movementDirection.y == 0)
                        if (CurrentUIGroup)
                            CurrentUIGroup.SelectRight();
                }
            }
        }
    }
}
