// Stand-in for UnityEngine.InputSystem.InputSystem (Input System): device list, settings, onAnyButtonPress, and the entry point where the player presses controls (PressKey/ReleaseKey/QueueKey, applied on Update).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.DualShock;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        internal static int s_UpdateCount;
        internal static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        internal static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        private static readonly ObserverList<InputControl> s_AnyButton = new ObserverList<InputControl>();
        private static readonly List<(InputControl control, float value, bool tap)> s_Queue = new List<(InputControl, float, bool)>();
        private static InputSettings s_Settings;
        private static Gamepad s_GamepadPrototype;

        internal static void EnsureInitialized() { }
        public static IObservable<InputControl> onAnyButtonPress => s_AnyButton;
        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;
        public static event Action<object, InputActionChange> onActionChange;
        internal static event Action<InputControl> s_OnControlChanged;
        public static InputSettings settings
        {
            get => s_Settings ??= ScriptableObject.CreateInstance<InputSettings>();
            set => s_Settings = value;
        }
        public static ReadOnlyArray<InputDevice> devices => new ReadOnlyArray<InputDevice>(s_Devices.ToArray());
        /// <summary>
        /// A fixed string in this stub, while the Input System reports the installed package's
        /// version.
        /// </summary>
        public static string version => "1.7.0";

        static InputSystem()
        {
            AddDevice<Keyboard>();
            AddDevice<Mouse>();
            PlayerLoopRunner.BeforeUpdate += Update;
        }

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            if (name != null) device.name = name;
            AddDevice(device);
            return device;
        }

        public static void AddDevice(InputDevice device)
        {
            if (s_Devices.Contains(device)) return;
            s_Devices.Add(device);
            device.MakeCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (!s_Devices.Remove(device)) return;
            // As the engine does, a removed gamepad is no longer the current one.
            if (device is Gamepad && Gamepad.current == device) s_Devices.OfType<Gamepad>().LastOrDefault()?.MakeCurrent();
            if (Gamepad.current == device) Gamepad.ClearCurrent();
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }

        public static TDevice GetDevice<TDevice>() where TDevice : InputDevice =>
            s_Devices.OfType<TDevice>().OrderByDescending(d => d.m_LastUpdate).FirstOrDefault();

        public static InputDevice GetDevice(string nameOrLayout) =>
            s_Devices.FirstOrDefault(d => string.Equals(d.name, nameOrLayout, StringComparison.OrdinalIgnoreCase) || InputControlPath.IsLayout(d, nameOrLayout));

        public static InputDevice GetDeviceById(int deviceId) => s_Devices.FirstOrDefault(d => d.deviceId == deviceId);

        internal static void NotifyActionChange(object obj, InputActionChange change) => onActionChange?.Invoke(obj, change);

        private static readonly Dictionary<string, string> s_Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "up", "upArrow" }, { "down", "downArrow" }, { "left", "leftArrow" }, { "right", "rightArrow" },
            { "esc", "escape" }, { "return", "enter" }, { "ret", "enter" }, { "bs", "backspace" }, { "del", "delete" },
            { "shift", "leftShift" }, { "ctrl", "leftCtrl" }, { "alt", "leftAlt" },
        };

        // The player's hand on the device: "space", "down", "esc", "f3", "<Gamepad>/buttonSouth", "<Gamepad>/leftStick/up", "<Mouse>/leftButton".
        public static InputControl FindControl(string control)
        {
            // Unlike the Input System's FindControl, which only searches devices already added and
            // needs a path, this one accepts bare key names and aliases and adds a Keyboard,
            // Mouse, Gamepad or DualShock device for the named layout when none is present.
            if (string.IsNullOrWhiteSpace(control)) return null;
            control = control.Trim();
            if (!control.Contains('/'))
            {
                if (s_Aliases.TryGetValue(control, out var alias)) control = alias;
                var key = InputControlPath.TryFindChild(GetOrAddDevice("Keyboard"), control);
                if (key != null) return key;
                s_GamepadPrototype ??= new Gamepad();
                return InputControlPath.TryFindChild(s_GamepadPrototype, control) == null ? null : InputControlPath.TryFindChild(GetOrAddDevice("Gamepad"), control);
            }
            var parts = control.TrimStart('/').Split(new[] { '/' }, 2);
            var device = GetOrAddDevice(parts[0].Trim('<', '>'));
            return device == null || parts.Length < 2 ? device : InputControlPath.TryFindChild(device, parts[1]);
        }

        private static InputDevice GetOrAddDevice(string layout)
        {
            var device = GetDevice(layout);
            if (device != null) return device;
            switch (layout.ToLowerInvariant())
            {
                case "keyboard": return AddDevice<Keyboard>();
                case "mouse": case "pointer": return AddDevice<Mouse>();
                case "gamepad": return AddDevice<Gamepad>();
                case "dualshockgamepad": case "dualshock4gamepadhid": return AddDevice<DualShockGamepad>();
                default: return null;
            }
        }

        public static void PressKey(string control) => Queue(control, 1f, false);
        public static void ReleaseKey(string control) => Queue(control, 0f, false);
        public static void QueueKey(string control) => Queue(control, 1f, true);
        public static void QueueValue(string control, float value) => Queue(control, value, false);

        // Puts the device's controls back to their defaults (nothing held), dropping what is queued for it.
        public static void ResetDevice(InputDevice device, bool alsoResetDontResetControls = false)
        {
            // alsoResetDontResetControls is ignored here, and the values are set straight to zero
            // without passing through Apply, so enabled actions and onAnyButtonPress see no
            // change, while the Input System's reset goes through its normal state processing.
            s_Queue.RemoveAll(q => q.control.device == device);
            foreach (var c in device.m_AllControls) if (c is AxisControl a) a.m_Value = 0f;
            (device as Keyboard)?.SyncModifiers();
        }

        private static void Queue(string control, float value, bool tap)
        {
            var c = FindControl(control);
            if (c == null) throw new ArgumentException($"No input control '{control}'", nameof(control));
            if (!(c is AxisControl)) throw new ArgumentException($"'{control}' is not a button or axis", nameof(control));
            s_Queue.Add((c, value, tap));
        }

        // Runs once a frame before the Update messages (hooked on PlayerLoopRunner.BeforeUpdate); applies the controls queued since the last update.
        public static void Update()
        {
            s_UpdateCount++;
            var queued = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var (control, value, tap) in queued)
            {
                Apply((AxisControl)control, value);
                if (tap) s_Queue.Add((control, 0f, false));
            }
            foreach (var action in s_EnabledActions.ToArray()) action.UpdateTimeouts();
        }

        private static void Apply(AxisControl control, float value)
        {
            var device = control.device;
            if (!s_Devices.Contains(device)) AddDevice(device);
            var controls = device.m_AllControls;
            var before = new object[controls.Count];
            for (var i = 0; i < controls.Count; i++) before[i] = controls[i].ReadValueAsObject();
            control.m_Value = value;
            (control.parent as DpadControl)?.Sync();
            (device as Keyboard)?.SyncModifiers();
            var changed = new List<InputControl>();
            for (var i = 0; i < controls.Count; i++)
            {
                var c = controls[i];
                if (Equals(before[i], c.ReadValueAsObject())) continue;
                changed.Add(c);
                if (!(c is ButtonControl b)) continue;
                var was = (float)before[i] >= b.pressPointOrDefault;
                if (b.isPressed && !was) b.m_PressedUpdate = s_UpdateCount;
                else if (!b.isPressed && was) b.m_ReleasedUpdate = s_UpdateCount;
            }
            if (changed.Count == 0) return;
            changed.Remove(control);
            changed.Insert(0, control);
            device.m_LastUpdate = s_UpdateCount;
            device.lastUpdateTime = Time.unscaledTime;
            device.MakeCurrent();
            if (control is ButtonControl button && button.wasPressedThisFrame && !button.synthetic)
                s_AnyButton.Publish(control);
            s_OnControlChanged?.Invoke(control);
            InputActionRebindingExtensions.RebindingOperation.OnControlChanged(control);
            foreach (var action in s_EnabledActions.ToArray()) action.OnControlsChanged(changed);
        }
    }

}
