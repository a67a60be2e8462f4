/*
 * Shows the key or button icons bound to a configured input action for the device in use. When a
 * device is reported, the action is looked up by name in the player's action asset and its
 * controls are filtered to those on that device. All icon Images are then hidden, and KeyIconData
 * sprites fill them, either for one chosen binding or in order for each matching control.
 */
using System.Linq;
using GameplayIngredients.Events;
using TalviNex.Utility;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace TalviNex
{
    public class KeyGuideIconSetter : ControlSchemeChangedEvent
    {
        [SerializeField]
        private InputAssetAction _inputAction;

        [SerializeField]
        private bool _showOnlyFirstKeyIcon = true;

        [SerializeField, Tooltip("InputAction의 바인딩이 두 개 이상일 때 원하는 바인딩을 선택할 수 있습니다.\n-1로 설정할 경우 기본 설정대로 순차적으로 아이콘이 입력됩니다.")]
        private int _bindingIndex = -1;

        [SerializeField]
        private Image[] _icons = default;

        public void SetInputAction(string inputActionPath)
        {
            _inputAction.path = inputActionPath;
        }

        protected override void OnControlSchemeChanged(InputDevice device)
        {
            var playerInput = GameInputManager.PlayerInput;
            if (!playerInput || _inputAction.action == null || GameInputManager.PredicateRejectDevice(device))
                return;

            var inputAction = playerInput.actions.FindAction(_inputAction.action.name, false);
            if (inputAction == null)
                return;

            var inputControls = inputAction.controls.Where(control => device.allControls.Contains(control));
            // If the device has no control for this action, the method returns before hiding
            // anything, so the icons keep their previous state.
            if (!inputControls.Any())
                return;

            // 모든 아이콘을 비활성화
            foreach (var icon in _icons)
            {
                icon.gameObject.SetActive(false);
            }

            // A non-negative index selects among this device's matching controls, not among all
            // bindings of the action. An out-of-range index falls through to the sequential fill
            // below.
            if (_bindingIndex >= 0)
            {
                var control = inputControls.ElementAtOrDefault(_bindingIndex);
                if (control != null)
                {
                    // The icons were already hidden above, so with no sprite for the chosen
                    // control all of them stay hidden.
                    if (!KeyIconData.TryGetIcon(control, out var sprite))
                        return;

                    foreach (var icon in _icons)
                    {
                        icon.gameObject.SetActive(true);
                        icon.sprite = sprite;
                        icon.SetNativeSizeWithFixedReferencePixelPerUnits(16f);

                        if (_showOnlyFirstKeyIcon)
                        {
                            break;
                        }
                    }
                    
                    return;
                }
            }

            var index = 0;
            foreach (var control in inputControls)
            {
                if (index >= _icons.Length)
                {
                    return;
                }

                // The index only advances on success, so controls without an icon leave no gap.
                // For controls A (no icon), B and C, B goes to _icons[0] and C to _icons[1].
                if (KeyIconData.TryGetIcon(control, out var sprite))
                {
                    var image = _icons[index];
                    image.gameObject.SetActive(true);
                    image.sprite = sprite;
                    image.SetNativeSizeWithFixedReferencePixelPerUnits(16f);
                    ++index;

                    if (_showOnlyFirstKeyIcon)
                    {
                        return;
                    }
                }
            }
        }
    }
}
