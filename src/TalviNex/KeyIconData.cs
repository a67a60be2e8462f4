/*
 * A ScriptableObject of key-to-sprite lists per control scheme, loaded lazily from Resources under
 * its class name. TryGetIcon maps the control's device to a scheme and strips the device path from
 * the control path to get the key. It then takes the first matching scheme entry and the first
 * matching pair in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    /// <summary>
    /// The key icons of each control scheme, loaded once from Resources/KeyIconData. A key is the control's
    /// path under its device, e.g. "space" for "/Keyboard/space".
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/Input/Key Icon Data")]
    public class KeyIconData : ScriptableObject
    {
        [Serializable]
        public class KeyIconPair
        {
            public string Key;
            public Sprite Icon;
        }

        [Serializable]
        public class KeyData
        {
            public string ControlScheme;
            public List<KeyIconPair> KeyIconPairs = new List<KeyIconPair>();
        }

        public List<KeyData> KeyDataList = new List<KeyData>();

        static KeyIconData _instance;
        /// <summary>
        /// If the asset is missing, Load returns null and the load is tried again on every access.
        /// </summary>
        public static KeyIconData Instance => _instance ? _instance : _instance = Resources.Load<KeyIconData>(nameof(KeyIconData));

        /// <summary>
        /// Only keyboards and mice are "Keyboard". Every other device, touch included, is
        /// "Gamepad".
        /// </summary>
        public static string GetControlScheme(InputDevice device) => device is Keyboard || device is Mouse ? "Keyboard" : "Gamepad";

        public static bool TryGetIcon(InputControl control, out Sprite sprite)
        {
            sprite = null;
            if (control == null || !Instance)
                return false;
            var scheme = GetControlScheme(control.device);
            // Example: "/Keyboard/space" minus "/Keyboard" and the slash gives "space", and
            // "/Mouse/leftButton" gives "leftButton".
            var key = control.path.Substring(control.device.path.Length + 1);
            sprite = Instance.KeyDataList.Find(x => x.ControlScheme == scheme)?.KeyIconPairs.Find(x => x.Key == key)?.Icon;
            // Sprite converts to bool by Unity's null check, so no match or a missing sprite
            // returns false.
            return sprite;
        }
    }
}
