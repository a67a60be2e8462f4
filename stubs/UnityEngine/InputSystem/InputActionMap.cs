// Stand-in for UnityEngine.InputSystem.InputActionMap (Input System): a named set of actions, enabled and disabled together.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public sealed class InputActionMap : ICloneable, IInputActionCollection2, IDisposable
    {
        [SerializeField] internal string m_Name;
        [SerializeField] internal string m_Id;
        [SerializeField] internal List<InputAction> m_Actions = new List<InputAction>();
        [NonSerialized] internal InputActionAsset m_Asset;

        public event Action<InputAction.CallbackContext> actionTriggered;

        public InputActionMap() { }
        public InputActionMap(string name) { m_Name = name; }

        public string name => m_Name;
        public Guid id { get { if (string.IsNullOrEmpty(m_Id)) m_Id = Guid.NewGuid().ToString(); return new Guid(m_Id); } }
        public InputActionAsset asset => m_Asset;
        public bool enabled => m_Actions.Any(a => a.enabled);
        public ReadOnlyArray<InputAction> actions => new ReadOnlyArray<InputAction>(m_Actions.ToArray());
        public ReadOnlyArray<InputBinding> bindings => new ReadOnlyArray<InputBinding>(m_Actions.SelectMany(a => a.m_Bindings).ToArray());
        IEnumerable<InputBinding> IInputActionCollection2.bindings => bindings;
        /// <summary>
        /// Setting bindingMask or devices in this stub only stores the value and nothing reads it;
        /// in the Input System, setting either one also limits which bindings and devices the map's
        /// actions resolve to.
        /// </summary>
        public InputBinding? bindingMask { get; set; }
        public ReadOnlyArray<InputDevice>? devices { get; set; }
        public ReadOnlyArray<InputControlScheme> controlSchemes => m_Asset != null ? m_Asset.controlSchemes : default;

        public InputAction this[string actionNameOrId] => FindAction(actionNameOrId) ?? throw new KeyNotFoundException($"Cannot find action '{actionNameOrId}' in '{this}'");

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null) throw new ArgumentNullException(nameof(actionNameOrId));
            var key = actionNameOrId.Trim('{', '}');
            var found = m_Actions.FirstOrDefault(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase))
                        ?? m_Actions.FirstOrDefault(a => string.Equals(a.m_Id, key, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in '{this}'", nameof(actionNameOrId));
            return found;
        }

        public InputAction FindAction(Guid id) => m_Actions.FirstOrDefault(a => a.id == id);

        public void Enable()
        {
            foreach (var a in m_Actions) a.Enable();
            InputSystem.NotifyActionChange(this, InputActionChange.ActionMapEnabled);
        }

        public void Disable()
        {
            foreach (var a in m_Actions) a.Disable();
            InputSystem.NotifyActionChange(this, InputActionChange.ActionMapDisabled);
        }

        internal void NotifyTriggered(InputAction.CallbackContext context)
        {
            actionTriggered?.Invoke(context);
            m_Asset?.NotifyTriggered(context);
        }

        public bool Contains(InputAction action) => action != null && action.m_ActionMap == this;

        public InputActionMap Clone()
        {
            var clone = new InputActionMap(m_Name);
            foreach (var a in m_Actions) { var c = a.Clone(); c.m_ActionMap = clone; clone.m_Actions.Add(c); }
            return clone;
        }

        object ICloneable.Clone() => Clone();
        public void Dispose() => Disable();
        public IEnumerator<InputAction> GetEnumerator() => m_Actions.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override string ToString() => m_Asset != null ? $"{m_Asset.name}:{m_Name}" : m_Name ?? "<Unnamed Action Map>";
    }
}
