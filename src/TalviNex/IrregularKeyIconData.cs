using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;

namespace TalviNex
{
    /// <summary>
    /// The icon of an input that has no single key to show (e.g. a stick or a group of keys), one per kind of
    /// device: keyboard, DualShock and other gamepads. A kind left empty falls back to the gamepad icon.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Input/Irregular Key Icon Data")]
    public class IrregularKeyIconData : ScriptableObject
    {
        [SerializeField] private Sprite _keyboardIcon;
        [SerializeField] private Sprite _gamepadIcon;
        [SerializeField] private Sprite _dualShockIcon;

        public Sprite GetIcon(InputDevice device)
        {
            switch (device)
            {
                case Keyboard:
                case Mouse:
                    return _keyboardIcon;
                case DualShockGamepad:
                    return _dualShockIcon ? _dualShockIcon : _gamepadIcon;
                default:
                    return _gamepadIcon;
            }
        }
    }
}
