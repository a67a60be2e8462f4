/*
 * Base for components that react when the player's active input device changes. On Start it passes
 * the first device of GameInputManager.PlayerInput to the subclass hook once. It then subscribes
 * to InputUser.onChange and repeats this on each ControlSchemeChanged notification until OnDestroy
 * unsubscribes. Devices that GameInputManager.PredicateRejectDevice rejects never reach the hook.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Users;

namespace TalviNex
{
    /// <summary>
    /// 게임패드, 키보드 입력 체계가 변경되었을 때 발행하는 이벤트 객체입니다.
    /// </summary>
    public abstract class ControlSchemeChangedEvent : MonoBehaviour
    {
        protected abstract void OnControlSchemeChanged(InputDevice device);

        protected virtual void Start()
        {
            InputDevice device = GameInputManager.PlayerInput.devices.FirstOrDefault();
            // The first call comes before subscribing, so a subclass shows the current device even
            // if no scheme change ever fires.
            InvokeChangeEvent(device);

            InputUser.onChange += OnChangeControlScheme;
        }

        protected virtual void OnDestroy()
        {
            InputUser.onChange -= OnChangeControlScheme;
        }

        private void OnChangeControlScheme(InputUser user, InputUserChange change, InputDevice device)
        {
            if (change == InputUserChange.ControlSchemeChanged)
            {
                InvokeChangeEvent(GameInputManager.PlayerInput.devices.FirstOrDefault());
            }
        }

        private void InvokeChangeEvent(InputDevice device)
        {
            if (GameInputManager.PredicateRejectDevice(device))
            {
                return;
            }

            OnControlSchemeChanged(device);
        }
    }
}
