// Stand-in for UnityEngine.InputSystem.InputDevice (Input System): a device stand-in fed by the player; holds its controls.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputDevice : InputControl
    {
        internal readonly List<InputControl> m_AllControls = new List<InputControl>();
        private static int s_NextId = 1;
        public const int InvalidDeviceId = 0;
        public int deviceId { get; internal set; } = InvalidDeviceId;
        public bool added => deviceId != InvalidDeviceId && InputSystem.s_Devices.Contains(this);
        /// <summary>
        /// Always true in this stub, while the Input System gives false for a device turned off
        /// with InputSystem.DisableDevice.
        /// </summary>
        public bool enabled => true;
        public bool wasUpdatedThisFrame => m_LastUpdate == InputSystem.s_UpdateCount;
        internal int m_LastUpdate = -1;
        public double lastUpdateTime { get; internal set; }
        public InputDeviceDescription description { get; internal set; }
        public ReadOnlyArray<InputControl> allControls => new ReadOnlyArray<InputControl>(m_AllControls.ToArray());
        public override Type valueType => typeof(byte[]);
        public override object ReadValueAsObject() => null;

        public InputDevice()
        {
            device = this;
            layout = GetType().Name;
            name = layout;
            displayName = layout;
            shortDisplayName = layout;
            deviceId = s_NextId++;
        }

        public virtual void MakeCurrent() { }

        protected ButtonControl Button(string controlName, string display = null) => Add(new ButtonControl { layout = "Button" }, controlName, display);

        protected TStick Stick<TStick>(string controlName, string display = null) where TStick : DpadControl, new()
        {
            var s = Add(new TStick { layout = typeof(TStick) == typeof(StickControl) ? "Stick" : "Dpad" }, controlName, display);
            s.Build();
            return s;
        }
    }
}
