// Stand-in for UnityEngine.InputSystem.Users.InputUser (Input System): the player's paired devices and control scheme, with the onChange notification.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.Users
{
    public struct InputUser : IEquatable<InputUser>
    {
        internal sealed class State { public uint id; public List<InputDevice> devices = new List<InputDevice>(); public InputControlScheme? scheme; public IInputActionCollection actions; }
        private static readonly List<State> s_Users = new List<State>();
        private static uint s_NextId = 1;
        internal State m_State;

        public static event Action<InputUser, InputUserChange, InputDevice> onChange;
        public static ReadOnlyArray<InputUser> all => new ReadOnlyArray<InputUser>(s_Users.Select(s => new InputUser { m_State = s }).ToArray());

        public bool valid => m_State != null && s_Users.Contains(m_State);
        public uint id => m_State?.id ?? 0;
        public int index => s_Users.IndexOf(m_State);
        public ReadOnlyArray<InputDevice> pairedDevices => new ReadOnlyArray<InputDevice>(m_State?.devices.ToArray() ?? Array.Empty<InputDevice>());
        public InputControlScheme? controlScheme => m_State?.scheme;
        public IInputActionCollection actions => m_State?.actions;

        internal static InputUser Create()
        {
            var state = new State { id = s_NextId++ };
            s_Users.Add(state);
            var user = new InputUser { m_State = state };
            Notify(user, InputUserChange.Added, null);
            return user;
        }

        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = default)
        {
            if (!user.valid) user = Create();
            if (device != null && !user.m_State.devices.Contains(device))
            {
                user.m_State.devices.Add(device);
                Notify(user, InputUserChange.DevicePaired, device);
            }
            return user;
        }

        public void UnpairDevices()
        {
            if (m_State == null) return;
            foreach (var d in m_State.devices.ToArray()) { m_State.devices.Remove(d); Notify(this, InputUserChange.DeviceUnpaired, d); }
        }

        public void UnpairDevicesAndRemoveUser()
        {
            UnpairDevices();
            if (m_State != null && s_Users.Remove(m_State)) Notify(this, InputUserChange.Removed, null);
        }

        /// <summary>
        /// Only stores the actions in this stub, while the Input System also restricts them to the
        /// user's paired devices.
        /// </summary>
        public void AssociateActionsWithUser(IInputActionCollection actions) { if (m_State != null) m_State.actions = actions; }

        /// <summary>
        /// In this stub it returns nothing and only records the scheme, while the Input System's
        /// version returns a change syntax and matches paired devices against the scheme.
        /// </summary>
        public void ActivateControlScheme(InputControlScheme scheme)
        {
            if (m_State == null || m_State.scheme == scheme) return;
            m_State.scheme = scheme;
            Notify(this, InputUserChange.ControlSchemeChanged, null);
        }

        internal static void Notify(InputUser user, InputUserChange change, InputDevice device) => onChange?.Invoke(user, change, device);

        public bool Equals(InputUser other) => m_State == other.m_State;
        public override bool Equals(object obj) => obj is InputUser u && Equals(u);
        public override int GetHashCode() => (int)id;
        public static bool operator ==(InputUser left, InputUser right) => left.m_State == right.m_State;
        public static bool operator !=(InputUser left, InputUser right) => left.m_State != right.m_State;
        public override string ToString() => valid ? $"User #{index}" : "<Invalid>";
    }
}
