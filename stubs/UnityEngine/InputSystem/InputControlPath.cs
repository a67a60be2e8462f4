// Stand-in for UnityEngine.InputSystem.InputControlPath (Input System): matching control paths such as "<Keyboard>/space" or "<Gamepad>/leftStick/up" against the device stand-ins' controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine.InputSystem
{
    public static class InputControlPath
    {
        public const string Wildcard = "*";
        public const string DoubleWildcard = "**";
        public const char Separator = '/';

        [Flags]
        public enum HumanReadableStringOptions { None = 0, OmitDevice = 1 << 1, UseShortNames = 1 << 2 }

        internal static bool IsLayout(InputDevice device, string layout)
        {
            if (device == null || string.IsNullOrEmpty(layout)) return false;
            for (var t = device.GetType(); t != null && t != typeof(InputControl); t = t.BaseType)
                if (string.Equals(t.Name, layout, StringComparison.OrdinalIgnoreCase)) return true;
            return string.Equals(device.layout, layout, StringComparison.OrdinalIgnoreCase);
        }

        private static bool DeviceMatches(string component, InputDevice device)
        {
            if (component == Wildcard) return true;
            if (component.StartsWith("<") && component.EndsWith(">")) return IsLayout(device, component.Substring(1, component.Length - 2));
            return string.Equals(component, device.name, StringComparison.OrdinalIgnoreCase);
        }

        private static bool NameMatches(string component, InputControl control) =>
            component == Wildcard || (component.StartsWith("{") && Array.Exists(control.m_Usages, u => string.Equals("{" + u + "}", component, StringComparison.OrdinalIgnoreCase))) || string.Equals(component, control.name, StringComparison.OrdinalIgnoreCase)
            || (component.StartsWith("#(") && string.Equals(component.Substring(2).TrimEnd(')'), control.displayName, StringComparison.OrdinalIgnoreCase));

        internal static InputControl TryFindChild(InputControl root, string path)
        {
            if (root == null || string.IsNullOrEmpty(path)) return root;
            var parts = path.Split(Separator);
            var current = root;
            foreach (var part in parts)
            {
                current = current.m_Children.FirstOrDefault(c => NameMatches(part, c));
                if (current == null) return null;
            }
            return current;
        }

        public static bool Matches(string expected, InputControl control)
        {
            if (string.IsNullOrEmpty(expected) || control == null) return false;
            var parts = expected.Trim().TrimStart(Separator).Split(Separator);
            var chain = new List<InputControl>();
            for (var c = control; c != null && !(c is InputDevice); c = c.parent) chain.Insert(0, c);
            if (!DeviceMatches(parts[0], control.device)) return false;
            if (parts.Length - 1 != chain.Count) return false;
            for (var i = 0; i < chain.Count; i++)
                if (!NameMatches(parts[i + 1], chain[i])) return false;
            return true;
        }

        /// <summary>
        /// indexInPath is ignored in this stub, while the Input System starts reading the path at
        /// that index.
        /// </summary>
        public static InputControl TryFindControl(InputControl control, string path, int indexInPath = 0)
        {
            if (control == null || string.IsNullOrEmpty(path)) return null;
            var device = control.device;
            return device.m_AllControls.FirstOrDefault(c => Matches(path, c) && IsUnder(c, control));
        }

        public static TControl TryFindControl<TControl>(InputControl control, string path, int indexInPath = 0) where TControl : InputControl =>
            TryFindControl(control, path, indexInPath) as TControl;

        /// <summary>
        /// As with TryFindControl, indexInPath is ignored in this stub, while the Input System
        /// starts reading the path at that index.
        /// </summary>
        public static InputControl[] TryFindControls(InputControl control, string path, int indexInPath = 0) =>
            control == null ? Array.Empty<InputControl>() : control.device.m_AllControls.Where(c => Matches(path, c) && IsUnder(c, control)).ToArray();

        private static bool IsUnder(InputControl c, InputControl root)
        {
            for (; c != null; c = c.parent) if (c == root) return true;
            return false;
        }

        public static string TryGetDeviceLayout(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            var first = path.TrimStart(Separator).Split(Separator)[0];
            return first.StartsWith("<") && first.EndsWith(">") ? first.Substring(1, first.Length - 2) : first == Wildcard ? Wildcard : null;
        }

        /// <summary>
        /// This stub finds the layout only by scanning the controls of devices already added, so it
        /// gives null for a path that no added device has, while the Input System resolves the path
        /// from its registered layouts.
        /// </summary>
        public static string TryGetControlLayout(string path)
        {
            foreach (var device in InputSystem.s_Devices)
            {
                var c = device.m_AllControls.FirstOrDefault(x => Matches(path, x));
                if (c != null) return c.layout;
            }
            return null;
        }

        internal static InputControl FindAnywhere(string path)
        {
            foreach (var device in InputSystem.s_Devices)
            {
                var c = device.m_AllControls.FirstOrDefault(x => Matches(path, x));
                if (c != null) return c;
            }
            return null;
        }

        public static string ToHumanReadableString(string path, HumanReadableStringOptions options = HumanReadableStringOptions.None, InputControl control = null)
        {
            if (string.IsNullOrEmpty(path)) return string.Empty;
            var parts = path.Trim().TrimStart(Separator).Split(Separator);
            var found = control ?? FindAnywhere(path);
            var controlName = found != null
                ? ((options & HumanReadableStringOptions.UseShortNames) != 0 ? found.shortDisplayName : found.displayName)
                : string.Join("/", parts.Skip(1).Select(Humanize));
            if ((options & HumanReadableStringOptions.OmitDevice) != 0 || parts.Length < 2) return controlName;
            var device = parts[0].Trim('<', '>');
            return device == Wildcard ? controlName : $"{controlName} [{device}]";
        }

        internal static string Humanize(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            var sb = new StringBuilder();
            for (var i = 0; i < name.Length; i++)
            {
                var ch = name[i];
                if (i == 0) ch = char.ToUpperInvariant(ch);
                else if (char.IsUpper(ch) && !char.IsUpper(name[i - 1])) sb.Append(' ');
                sb.Append(ch);
            }
            return sb.ToString();
        }
    }
}
