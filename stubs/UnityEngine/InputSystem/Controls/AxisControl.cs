// Stand-in for the Input System control family (UnityEngine.InputSystem.Controls): AxisControl, ButtonControl, KeyControl, AnyKeyControl, Vector2Control, DpadControl, StickControl, in one file.
using System;

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl<float>
    {
        internal float m_Value;
        public override float ReadValue() => m_Value;
        public override float EvaluateMagnitude() => Mathf.Abs(m_Value);
    }

    public class ButtonControl : AxisControl
    {
        internal int m_PressedUpdate = -1, m_ReleasedUpdate = -1;
        public float pressPoint = -1;
        public float pressPointOrDefault => pressPoint > 0 ? pressPoint : InputSystem.settings.defaultButtonPressPoint;
        public bool isPressed => m_Value >= pressPointOrDefault;
        public bool wasPressedThisFrame => m_PressedUpdate == InputSystem.s_UpdateCount;
        public bool wasReleasedThisFrame => m_ReleasedUpdate == InputSystem.s_UpdateCount;
    }

    public class KeyControl : ButtonControl
    {
        public Key keyCode { get; internal set; }
        /// <summary>
        /// Gives the numeric value of the Key enum, whereas the Input System reports the scan code
        /// that the platform supplies for the key.
        /// </summary>
        public int scanCode => (int)keyCode;
    }

    public class AnyKeyControl : ButtonControl { }

    public class Vector2Control : InputControl<Vector2>
    {
        public AxisControl x { get; internal set; }
        public AxisControl y { get; internal set; }
        public override Vector2 ReadValue() => new Vector2(x.m_Value, y.m_Value);
        public override float EvaluateMagnitude() => ReadValue().magnitude;
    }

    public class DpadControl : Vector2Control
    {
        public ButtonControl up { get; internal set; }
        public ButtonControl down { get; internal set; }
        public ButtonControl left { get; internal set; }
        public ButtonControl right { get; internal set; }

        internal void Build()
        {
            up = Add(new ButtonControl { layout = "Button" }, "up");
            down = Add(new ButtonControl { layout = "Button" }, "down");
            left = Add(new ButtonControl { layout = "Button" }, "left");
            right = Add(new ButtonControl { layout = "Button" }, "right");
            x = Add(new AxisControl { layout = "Axis", synthetic = true }, "x");
            y = Add(new AxisControl { layout = "Axis", synthetic = true }, "y");
        }

        internal void Sync()
        {
            var v = new Vector2(right.m_Value - left.m_Value, up.m_Value - down.m_Value);
            if (v.sqrMagnitude > 1f) v = v.normalized;
            x.m_Value = v.x;
            y.m_Value = v.y;
        }
    }

    /// <summary>
    /// Derives from DpadControl and applies no deadzone to the values that are set, whereas the
    /// Input System's StickControl derives from Vector2Control and processes stick input through a
    /// deadzone.
    /// </summary>
    public class StickControl : DpadControl { }
}
