// Stand-in for UnityEngine.InputSystem.Keyboard (Input System): keyboard device stand-in with one KeyControl per Key.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class Keyboard : InputDevice
    {
        public const int KeyCount = (int)Key.OEM5;
        private readonly KeyControl[] m_Keys = new KeyControl[KeyCount];
        private static Keyboard s_Current;
        public static Keyboard current { get { InputSystem.EnsureInitialized(); return s_Current; } private set => s_Current = value; }
        public AnyKeyControl anyKey { get; }
        public ButtonControl shiftKey { get; }
        public ButtonControl ctrlKey { get; }
        public ButtonControl altKey { get; }
        public ReadOnlyArray<KeyControl> allKeys => new ReadOnlyArray<KeyControl>(m_Keys);
        public KeyControl this[Key key] => key > Key.None && (int)key <= KeyCount ? m_Keys[(int)key - 1] : throw new ArgumentOutOfRangeException(nameof(key));

        public Keyboard()
        {
            anyKey = Add(new AnyKeyControl { layout = "AnyKey", synthetic = true }, "anyKey", "Any Key");
            for (var k = Key.Space; (int)k <= KeyCount; k++)
            {
                var n = k.ToString();
                var controlName = n.StartsWith("Digit") ? n.Substring(5) : n.StartsWith("OEM") ? n : char.ToLowerInvariant(n[0]) + n.Substring(1);
                m_Keys[(int)k - 1] = Add(new KeyControl { layout = "Key", keyCode = k }, controlName);
            }
            this[Key.Enter].m_Usages = this[Key.NumpadEnter].m_Usages = new[] { "Submit" };
            this[Key.Escape].m_Usages = new[] { "Back", "Cancel" };
            shiftKey = Add(new ButtonControl { layout = "Button", synthetic = true }, "shift", "Shift");
            ctrlKey = Add(new ButtonControl { layout = "Button", synthetic = true }, "ctrl", "Control");
            altKey = Add(new ButtonControl { layout = "Button", synthetic = true }, "alt", "Alt");
        }

        public override void MakeCurrent() => current = this;

        internal void SyncModifiers()
        {
            shiftKey.m_Value = Mathf.Max(leftShiftKey.m_Value, rightShiftKey.m_Value);
            ctrlKey.m_Value = Mathf.Max(leftCtrlKey.m_Value, rightCtrlKey.m_Value);
            altKey.m_Value = Mathf.Max(leftAltKey.m_Value, rightAltKey.m_Value);
            var any = 0f;
            foreach (var k in m_Keys) any = Mathf.Max(any, k.m_Value);
            anyKey.m_Value = any;
        }

        /// <summary>
        /// Only these keys have named properties in this stub, while the Input System's Keyboard
        /// has one for every key (aKey, f1Key and so on); other keys are reached here through the
        /// Key indexer.
        /// </summary>
        public KeyControl spaceKey => this[Key.Space];
        public KeyControl enterKey => this[Key.Enter];
        public KeyControl tabKey => this[Key.Tab];
        public KeyControl escapeKey => this[Key.Escape];
        public KeyControl backspaceKey => this[Key.Backspace];
        public KeyControl deleteKey => this[Key.Delete];
        public KeyControl upArrowKey => this[Key.UpArrow];
        public KeyControl downArrowKey => this[Key.DownArrow];
        public KeyControl leftArrowKey => this[Key.LeftArrow];
        public KeyControl rightArrowKey => this[Key.RightArrow];
        public KeyControl leftShiftKey => this[Key.LeftShift];
        public KeyControl rightShiftKey => this[Key.RightShift];
        public KeyControl leftCtrlKey => this[Key.LeftCtrl];
        public KeyControl rightCtrlKey => this[Key.RightCtrl];
        public KeyControl leftAltKey => this[Key.LeftAlt];
        public KeyControl rightAltKey => this[Key.RightAlt];
        public KeyControl numpadEnterKey => this[Key.NumpadEnter];
    }
}
