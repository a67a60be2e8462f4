// Stand-in for UnityEngine.InputSystem.InputActionAsset (Input System): action maps and control schemes; finds actions by name or "Map/Action"; loads the .inputactions JSON format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject, IInputActionCollection2
    {
        [SerializeField] internal List<InputActionMap> m_ActionMaps = new List<InputActionMap>();
        [SerializeField] internal List<InputControlScheme> m_ControlSchemes = new List<InputControlScheme>();

        public event Action<InputAction.CallbackContext> actionTriggered;

        public ReadOnlyArray<InputActionMap> actionMaps => new ReadOnlyArray<InputActionMap>(m_ActionMaps.ToArray());
        public ReadOnlyArray<InputControlScheme> controlSchemes => new ReadOnlyArray<InputControlScheme>(m_ControlSchemes.ToArray());
        public IEnumerable<InputBinding> bindings => m_ActionMaps.SelectMany(m => m.bindings);
        public InputBinding? bindingMask { get; set; }
        /// <summary>
        /// Stored only; the action stubs never read it, so setting devices does not narrow which
        /// devices drive the actions, unlike the Input System.
        /// </summary>
        public ReadOnlyArray<InputDevice>? devices { get; set; }
        public bool enabled => m_ActionMaps.Any(m => m.enabled);

        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId) ?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{this}'");

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null) throw new ArgumentNullException(nameof(actionNameOrId));
            InputAction found = null;
            var slash = actionNameOrId.IndexOf('/');
            if (slash > 0)
                found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            if (found == null)
                foreach (var map in m_ActionMaps)
                    if ((found = map.FindAction(actionNameOrId)) != null) break;
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            return found;
        }

        public InputAction FindAction(Guid guid) => m_ActionMaps.Select(m => m.FindAction(guid)).FirstOrDefault(a => a != null);

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            if (nameOrId == null) throw new ArgumentNullException(nameof(nameOrId));
            var key = nameOrId.Trim('{', '}');
            var map = m_ActionMaps.FirstOrDefault(m => string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase))
                      ?? m_ActionMaps.FirstOrDefault(m => string.Equals(m.m_Id, key, StringComparison.OrdinalIgnoreCase));
            if (map == null && throwIfNotFound) throw new ArgumentException($"No action map '{nameOrId}' in '{this}'", nameof(nameOrId));
            return map;
        }

        public InputActionMap FindActionMap(Guid id) => m_ActionMaps.FirstOrDefault(m => m.id == id);

        public InputControlScheme? FindControlScheme(string name)
        {
            var i = FindControlSchemeIndex(name);
            return i < 0 ? (InputControlScheme?)null : m_ControlSchemes[i];
        }

        public int FindControlSchemeIndex(string name) => m_ControlSchemes.FindIndex(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));

        public bool Contains(InputAction action) => action?.actionMap != null && action.actionMap.asset == this;
        public void Enable() { foreach (var m in m_ActionMaps) m.Enable(); }
        public void Disable() { foreach (var m in m_ActionMaps) m.Disable(); }
        internal void NotifyTriggered(InputAction.CallbackContext context) => actionTriggered?.Invoke(context);
        public IEnumerator<InputAction> GetEnumerator() => m_ActionMaps.SelectMany(m => m.m_Actions).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static InputActionAsset FromJson(string json)
        {
            var asset = CreateInstance<InputActionAsset>();
            asset.LoadFromJson(json);
            return asset;
        }

        public void LoadFromJson(string json)
        {
            var root = JObject.Parse(json);
            name = (string)root["name"] ?? name;
            m_ActionMaps.Clear();
            m_ControlSchemes.Clear();
            foreach (var jm in root["maps"] ?? new JArray())
            {
                var map = this.AddActionMap((string)jm["name"]);
                map.m_Id = (string)jm["id"] ?? map.m_Id;
                foreach (var ja in jm["actions"] ?? new JArray())
                {
                    Enum.TryParse((string)ja["type"] ?? "Value", true, out InputActionType type);
                    // Other action fields in the JSON, such as initialStateCheck, are not read
                    // here, whereas the Input System loads them.
                    var action = map.AddAction((string)ja["name"], type, interactions: (string)ja["interactions"], processors: (string)ja["processors"], expectedControlType: (string)ja["expectedControlType"]);
                    action.m_Id = (string)ja["id"] ?? action.m_Id;
                }
                foreach (var jb in jm["bindings"] ?? new JArray())
                {
                    var action = map.FindAction((string)jb["action"] ?? "");
                    // A binding whose action name matches no action is dropped here, whereas the
                    // Input System keeps it in the map's binding list.
                    if (action == null) continue;
                    action.m_Bindings.Add(new InputBinding((string)jb["path"], action.name, (string)jb["groups"], (string)jb["processors"], (string)jb["interactions"], (string)jb["name"])
                    {
                        isComposite = (bool?)jb["isComposite"] ?? false,
                        isPartOfComposite = (bool?)jb["isPartOfComposite"] ?? false,
                    });
                }
            }
            foreach (var js in root["controlSchemes"] ?? new JArray())
            {
                var reqs = (js["devices"] ?? new JArray()).Select(d => new InputControlScheme.DeviceRequirement
                {
                    controlPath = (string)d["devicePath"], isOptional = (bool?)d["isOptional"] ?? false, isOR = (bool?)d["isOR"] ?? false,
                });
                m_ControlSchemes.Add(new InputControlScheme((string)js["name"], reqs, (string)js["bindingGroup"]));
            }
        }

        public override string ToString() => name;
    }
}
