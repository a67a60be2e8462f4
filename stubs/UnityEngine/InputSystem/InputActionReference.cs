// Stand-in for UnityEngine.InputSystem.InputActionReference (Input System): an asset pointing at one action of an InputActionAsset.
using System;

namespace UnityEngine.InputSystem
{
    public class InputActionReference : ScriptableObject
    {
        [SerializeField] internal InputActionAsset m_Asset;
        [SerializeField] internal string m_ActionId;
        [NonSerialized] private InputAction m_Action;

        public InputActionAsset asset => m_Asset;

        public InputAction action
        {
            get
            {
                if (m_Action == null && m_Asset != null && !string.IsNullOrEmpty(m_ActionId))
                    m_Action = m_Asset.FindAction(m_ActionId);
                return m_Action;
            }
        }

        public void Set(InputAction action)
        {
            m_Action = action;
            // An action with no map or asset is accepted here and leaves the asset null; the Input
            // System throws InvalidOperationException for an action that is not part of an asset.
            m_Asset = action?.actionMap?.asset;
            m_ActionId = action == null ? null : action.id.ToString();
            if (action != null) name = action.ToString();
        }

        public void Set(InputActionAsset asset, string mapName, string actionName)
        {
            if (asset == null) throw new ArgumentNullException(nameof(asset));
            Set(asset.FindActionMap(mapName, true).FindAction(actionName, true));
        }

        public static InputActionReference Create(InputAction action)
        {
            if (action == null) return null;
            var reference = CreateInstance<InputActionReference>();
            reference.Set(action);
            return reference;
        }

        public InputAction ToInputAction() => action;
        public static implicit operator InputAction(InputActionReference reference) => reference?.action;
        public override string ToString() => m_Action != null ? m_Action.ToString() : base.ToString();
    }
}
