// Stand-in for UnityEngine.InputSystem.PlayerInput (Input System): the player's actions, current action map, control scheme and paired devices; switches scheme when the player uses another device.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.UI;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        private static readonly List<PlayerInput> s_All = new List<PlayerInput>();
        [SerializeField] private InputActionAsset m_Actions;
        [SerializeField] private string m_DefaultControlScheme;
        [SerializeField] private string m_DefaultActionMap;
        [SerializeField] private bool m_NeverAutoSwitchControlSchemes;
        /// <summary>
        /// The stored notificationBehavior is never read in this stub, so the C# events below fire
        /// whatever it is set to. The Input System raises them only with InvokeCSharpEvents and
        /// otherwise sends messages or UnityEvents.
        /// </summary>
        [SerializeField] private PlayerNotifications m_NotificationBehavior;
        [SerializeField] private InputSystemUIInputModule m_UIInputModule;
        [NonSerialized] private InputActionMap m_CurrentActionMap;
        [NonSerialized] private InputActionAsset m_Subscribed;
        [NonSerialized] private bool m_InputActive, m_Enabled;
        [NonSerialized] private InputUser m_User;
        [NonSerialized] private string m_CurrentControlScheme;

        public event Action<InputAction.CallbackContext> onActionTriggered;
        public event Action<PlayerInput> onControlsChanged;
        /// <summary>
        /// onDeviceLost and onDeviceRegained are never raised in this stub.
        /// </summary>
        public event Action<PlayerInput> onDeviceLost;
        public event Action<PlayerInput> onDeviceRegained;

        public static ReadOnlyArray<PlayerInput> all => new ReadOnlyArray<PlayerInput>(s_All.ToArray());
        public static bool isSinglePlayer => s_All.Count <= 1;
        /// <summary>
        /// playerIndex is the player's position in s_All, so it shifts when an earlier player is
        /// disabled. The Input System keeps each player's index fixed.
        /// </summary>
        public int playerIndex => s_All.IndexOf(this);
        public InputUser user => m_User;
        public ReadOnlyArray<InputDevice> devices => m_User.valid ? m_User.pairedDevices : new ReadOnlyArray<InputDevice>(Array.Empty<InputDevice>());
        /// <summary>
        /// Always false in this stub, unlike the Input System, which reports true when a required
        /// device of the current scheme is missing.
        /// </summary>
        public bool hasMissingRequiredDevices => false;
        public bool inputIsActive => m_InputActive;
        public string currentControlScheme => m_CurrentControlScheme;
        public string defaultControlScheme { get => m_DefaultControlScheme; set => m_DefaultControlScheme = value; }
        public string defaultActionMap { get => m_DefaultActionMap; set => m_DefaultActionMap = value; }
        public bool neverAutoSwitchControlSchemes { get => m_NeverAutoSwitchControlSchemes; set => m_NeverAutoSwitchControlSchemes = value; }
        public PlayerNotifications notificationBehavior { get => m_NotificationBehavior; set => m_NotificationBehavior = value; }
        /// <summary>
        /// A module set here is only stored, and the player's actions are never handed to it as the
        /// Input System does.
        /// </summary>
        public InputSystemUIInputModule uiInputModule { get => m_UIInputModule; set => m_UIInputModule = value; }

        public InputActionAsset actions
        {
            get => m_Actions;
            set
            {
                if (m_Actions == value) return;
                m_CurrentActionMap?.Disable();
                m_CurrentActionMap = null;
                m_Actions = value;
                if (m_Enabled) { InitializeActions(); if (m_InputActive) ActivateInput(); }
            }
        }

        public InputActionMap currentActionMap
        {
            get => m_CurrentActionMap;
            set
            {
                var old = m_CurrentActionMap;
                m_CurrentActionMap = null;
                old?.Disable();
                m_CurrentActionMap = value;
                m_CurrentActionMap?.Enable();
            }
        }

        public void SwitchCurrentActionMap(string mapNameOrId)
        {
            if (m_Actions == null) { Debug.LogError($"Cannot switch to action map '{mapNameOrId}'; input actions have not been set up yet"); return; }
            var map = m_Actions.FindActionMap(mapNameOrId);
            if (map == null) { Debug.LogError($"Cannot find action map '{mapNameOrId}' in actions '{m_Actions}'"); return; }
            currentActionMap = map;
        }

        public void ActivateInput()
        {
            m_InputActive = true;
            if (m_CurrentActionMap == null && m_Actions != null && !string.IsNullOrEmpty(m_DefaultActionMap)) SwitchCurrentActionMap(m_DefaultActionMap);
            else m_CurrentActionMap?.Enable();
        }

        public void DeactivateInput()
        {
            m_CurrentActionMap?.Disable();
            m_InputActive = false;
        }

        public TDevice GetDevice<TDevice>() where TDevice : InputDevice => devices.OfType<TDevice>().FirstOrDefault();

        public bool SwitchCurrentControlScheme(params InputDevice[] devices)
        {
            if (m_Actions == null || devices == null || devices.Length == 0) return false;
            var scheme = m_Actions.m_ControlSchemes.FirstOrDefault(s => devices.All(s.SupportsDevice));
            if (scheme.name == null) return false;
            SwitchCurrentControlScheme(scheme.name, devices);
            return true;
        }

        public void SwitchCurrentControlScheme(string controlScheme, params InputDevice[] devices)
        {
            var scheme = m_Actions?.FindControlScheme(controlScheme);
            if (devices == null || devices.Length == 0) devices = scheme.HasValue ? PickDevices(scheme.Value, null) : InputSystem.s_Devices.ToArray();
            if (!m_User.valid) m_User = InputUser.Create();
            m_User.UnpairDevices();
            foreach (var d in devices) InputUser.PerformPairingWithDevice(d, m_User);
            m_User.AssociateActionsWithUser(m_Actions);
            m_CurrentControlScheme = scheme?.name ?? controlScheme;
            if (scheme.HasValue) m_User.ActivateControlScheme(scheme.Value);
            InputUser.Notify(m_User, InputUserChange.ControlsChanged, null);
            onControlsChanged?.Invoke(this);
        }

        private static InputDevice[] PickDevices(InputControlScheme scheme, InputDevice preferred)
        {
            var result = new List<InputDevice>();
            foreach (var r in scheme.deviceRequirements)
            {
                var d = preferred != null && InputControlScheme.MatchesDevice(r.controlPath, preferred) && !result.Contains(preferred) ? preferred
                    : InputSystem.s_Devices.Where(x => !result.Contains(x) && InputControlScheme.MatchesDevice(r.controlPath, x)).OrderByDescending(x => x.m_LastUpdate).FirstOrDefault();
                if (d != null) result.Add(d);
            }
            return result.ToArray();
        }

        private void InitializeActions()
        {
            if (m_Subscribed != null) m_Subscribed.actionTriggered -= OnActionTriggered;
            m_Subscribed = m_Actions;
            if (m_Actions == null) return;
            m_Actions.actionTriggered += OnActionTriggered;
            var scheme = !string.IsNullOrEmpty(m_DefaultControlScheme) ? m_Actions.FindControlScheme(m_DefaultControlScheme) : null;
            if (scheme == null)
                foreach (var s in m_Actions.m_ControlSchemes)
                    if (s.deviceRequirements.All(r => r.isOptional || InputSystem.s_Devices.Any(d => InputControlScheme.MatchesDevice(r.controlPath, d)))) { scheme = s; break; }
            if (scheme.HasValue) SwitchCurrentControlScheme(scheme.Value.name);
            else if (m_Actions.m_ControlSchemes.Count == 0) SwitchCurrentControlScheme(null, InputSystem.s_Devices.ToArray());
        }

        private void OnActionTriggered(InputAction.CallbackContext context) => onActionTriggered?.Invoke(context);

        private void OnControlUsed(InputControl control)
        {
            // In this stub, schemes switch automatically whatever the number of players. The Input
            // System does this on unpaired device use only when there is a single player.
            if (!m_Enabled || m_NeverAutoSwitchControlSchemes || m_Actions == null || control.synthetic || control.EvaluateMagnitude() <= 0f) return;
            var device = control.device;
            if (devices.ContainsReference(device)) return;
            if (m_Actions.m_ControlSchemes.Count == 0) { SwitchCurrentControlScheme(null, devices.Append(device).ToArray()); return; }
            foreach (var s in m_Actions.m_ControlSchemes)
                if (s.SupportsDevice(device)) { SwitchCurrentControlScheme(s.name, PickDevices(s, device)); return; }
        }

        private void OnEnable()
        {
            m_Enabled = true;
            s_All.Add(this);
            InputSystem.s_OnControlChanged += OnControlUsed;
            InitializeActions();
            ActivateInput();
        }

        private void OnDisable()
        {
            m_Enabled = false;
            s_All.Remove(this);
            InputSystem.s_OnControlChanged -= OnControlUsed;
            DeactivateInput();
            if (m_Subscribed != null) m_Subscribed.actionTriggered -= OnActionTriggered;
            m_Subscribed = null;
            m_User.UnpairDevicesAndRemoveUser();
            m_User = default;
        }
    }
}
