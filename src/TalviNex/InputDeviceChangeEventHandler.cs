/*
 * Routes the device from the base class to one of three inspector-assigned UnityEvents: keyboard,
 * DualShock controller or any other gamepad. Any other device type only logs a warning.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;

namespace TalviNex
{
    public class InputDeviceChangeEventHandler : ControlSchemeChangedEvent
    {
        [SerializeField]
        protected UnityEvent _onChangeKeyboard = new UnityEvent();

        [SerializeField]
        protected UnityEvent _onChangeGamepad = new UnityEvent();

        [SerializeField]
        protected UnityEvent _onChangeDualShock4 = new UnityEvent();

        protected override void OnControlSchemeChanged(InputDevice device)
        {
            switch (device)
            {
                case Keyboard:
                    _onChangeKeyboard.Invoke();
                    break;
                // DualShockGamepad derives from Gamepad, so this case has to stay above the
                // Gamepad case. Otherwise DualShock devices would fire the generic gamepad event.
                case DualShockGamepad:
                    _onChangeDualShock4.Invoke();
                    break;
                case Gamepad:
                    _onChangeGamepad.Invoke();
                    break;
                default:
                    Debug.LogWarning("알 수 없는 디바이스. '" + device.name + "'");
                    break;
            }
        }
    }
}
