// Stand-in for UnityEngine.InputSystem.Layouts.InputControlAttribute and InputDeviceDescription (Input System): the control-path picker attribute and device description values, in one file.
using System;

namespace UnityEngine.InputSystem.Layouts
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class InputControlAttribute : PropertyAttribute
    {
        public string layout { get; set; }
        public string name { get; set; }
        public string displayName { get; set; }
        public string usage { get; set; }
    }

    [Serializable]
    public struct InputDeviceDescription
    {
        public string interfaceName { get; set; }
        public string deviceClass { get; set; }
        public string manufacturer { get; set; }
        public string product { get; set; }
        public string serial { get; set; }
        public string version { get; set; }
        /// <summary>
        /// empty ignores manufacturer, serial and version in this stub, unlike the Input System,
        /// which needs every field to be empty.
        /// </summary>
        public bool empty => string.IsNullOrEmpty(interfaceName) && string.IsNullOrEmpty(deviceClass) && string.IsNullOrEmpty(product);
    }
}
