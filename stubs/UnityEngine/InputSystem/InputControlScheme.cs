// Stand-in for UnityEngine.InputSystem.InputControlScheme (Input System): a named scheme with its binding group and required devices.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public struct InputControlScheme : IEquatable<InputControlScheme>
    {
        [SerializeField] internal string m_Name;
        [SerializeField] internal string m_BindingGroup;
        [SerializeField] internal DeviceRequirement[] m_DeviceRequirements;

        public InputControlScheme(string name, IEnumerable<DeviceRequirement> devices = null, string bindingGroup = null)
        {
            m_Name = name;
            m_BindingGroup = string.IsNullOrEmpty(bindingGroup) ? name : bindingGroup;
            m_DeviceRequirements = devices?.ToArray() ?? Array.Empty<DeviceRequirement>();
        }

        public string name => m_Name;
        public string bindingGroup { get => m_BindingGroup; set => m_BindingGroup = value; }
        public ReadOnlyArray<DeviceRequirement> deviceRequirements => new ReadOnlyArray<DeviceRequirement>(m_DeviceRequirements ?? Array.Empty<DeviceRequirement>());

        public bool SupportsDevice(InputDevice device) =>
            device != null && deviceRequirements.Any(r => MatchesDevice(r.controlPath, device));

        internal static bool MatchesDevice(string path, InputDevice device)
        {
            var layout = InputControlPath.TryGetDeviceLayout(path);
            return layout == InputControlPath.Wildcard || InputControlPath.IsLayout(device, layout);
        }

        /// <summary>
        /// Equality here compares the binding group case-sensitively and ignores device
        /// requirements, while the Input System compares binding groups case-insensitively and also
        /// compares the requirements.
        /// </summary>
        public bool Equals(InputControlScheme other) => string.Equals(m_Name, other.m_Name, StringComparison.OrdinalIgnoreCase) && m_BindingGroup == other.m_BindingGroup;
        public override bool Equals(object obj) => obj is InputControlScheme s && Equals(s);
        public override int GetHashCode() => (m_Name ?? "").ToLowerInvariant().GetHashCode();
        public static bool operator ==(InputControlScheme left, InputControlScheme right) => left.Equals(right);
        public static bool operator !=(InputControlScheme left, InputControlScheme right) => !left.Equals(right);
        public override string ToString() => m_Name;

        [Serializable]
        public struct DeviceRequirement
        {
            [SerializeField] internal string m_ControlPath;
            [SerializeField] internal bool m_Optional;
            [SerializeField] internal bool m_Or;
            public string controlPath { get => m_ControlPath; set => m_ControlPath = value; }
            public bool isOptional { get => m_Optional; set => m_Optional = value; }
            public bool isOR { get => m_Or; set => m_Or = value; }
            public bool isAND { get => !m_Or; set => m_Or = !value; }
            public override string ToString() => m_ControlPath + (m_Optional ? " (Optional)" : "");
        }
    }
}
