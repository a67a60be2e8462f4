// Stand-in for UnityEngine.InputSystem.InputActionSetupExtensions (Input System): building maps, actions, bindings, composites and control schemes in code.
using System;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            if (asset.FindActionMap(name) != null) throw new InvalidOperationException($"An action map called '{name}' already exists in the asset");
            var map = new InputActionMap(name) { m_Asset = asset };
            asset.m_ActionMaps.Add(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default, string binding = null,
            string interactions = null, string processors = null, string groups = null, string expectedControlType = null)
        {
            // The stub does not check whether the map is enabled; the Input System throws
            // InvalidOperationException when an action is added to an enabled map.
            if (map.FindAction(name) != null) throw new InvalidOperationException($"Cannot add action with duplicate name '{name}' to set '{map.name}'");
            var action = new InputAction(name, type, null, interactions, processors, expectedControlType) { m_ActionMap = map };
            map.m_Actions.Add(action);
            if (!string.IsNullOrEmpty(binding)) action.AddBinding(binding, groups: groups);
            return action;
        }

        public static BindingSyntax AddBinding(this InputAction action, string path, string interactions = null, string processors = null, string groups = null) =>
            action.AddBinding(new InputBinding(path, action.name, groups, processors, interactions));

        public static BindingSyntax AddBinding(this InputAction action, InputBinding binding)
        {
            binding.action = action.name;
            if (binding.id == default) binding.id = Guid.NewGuid();
            action.m_Bindings.Add(binding);
            return new BindingSyntax(action, action.m_Bindings.Count - 1);
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite, string interactions = null, string processors = null)
        {
            action.m_Bindings.Add(new InputBinding(composite, action.name, null, processors, interactions, composite.Split('(')[0]) { isComposite = true });
            return new CompositeSyntax(action, action.m_Bindings.Count - 1);
        }

        public static ControlSchemeSyntax AddControlScheme(this InputActionAsset asset, string name)
        {
            asset.m_ControlSchemes.Add(new InputControlScheme(name));
            return new ControlSchemeSyntax(asset, asset.m_ControlSchemes.Count - 1);
        }

        public static void AddControlScheme(this InputActionAsset asset, InputControlScheme controlScheme) => asset.m_ControlSchemes.Add(controlScheme);

        public struct BindingSyntax
        {
            private readonly InputAction m_Action;
            private readonly int m_Index;
            public BindingSyntax(InputAction action, int index) { m_Action = action; m_Index = index; }
            public bool valid => m_Action != null && m_Index >= 0 && m_Index < m_Action.m_Bindings.Count;
            public InputBinding binding => m_Action.m_Bindings[m_Index];
            private BindingSyntax Change(Func<InputBinding, InputBinding> f) { m_Action.m_Bindings[m_Index] = f(m_Action.m_Bindings[m_Index]); return this; }
            public BindingSyntax WithName(string name) => Change(b => { b.name = name; return b; });
            public BindingSyntax WithPath(string path) => Change(b => { b.path = path; return b; });
            public BindingSyntax WithGroup(string group) => Change(b => { b.groups = string.IsNullOrEmpty(b.groups) ? group : b.groups + InputBinding.Separator + group; return b; });
            public BindingSyntax WithGroups(string groups) => Change(b => { b.groups = groups; return b; });
            public BindingSyntax WithInteraction(string interaction) => Change(b => { b.interactions = string.IsNullOrEmpty(b.interactions) ? interaction : b.interactions + InputBinding.Separator + interaction; return b; });
            public BindingSyntax WithInteractions(string interactions) => Change(b => { b.interactions = interactions; return b; });
            public BindingSyntax WithProcessors(string processors) => Change(b => { b.processors = processors; return b; });
        }

        public struct CompositeSyntax
        {
            private readonly InputAction m_Action;
            private readonly int m_Index;
            public CompositeSyntax(InputAction action, int index) { m_Action = action; m_Index = index; }
            public int bindingIndex => m_Index;

            public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
            {
                var insertAt = m_Index + 1;
                while (insertAt < m_Action.m_Bindings.Count && m_Action.m_Bindings[insertAt].isPartOfComposite) insertAt++;
                m_Action.m_Bindings.Insert(insertAt, new InputBinding(binding, m_Action.name, groups, processors, null, name) { isPartOfComposite = true });
                return this;
            }
        }

        public struct ControlSchemeSyntax
        {
            private readonly InputActionAsset m_Asset;
            private readonly int m_Index;
            public ControlSchemeSyntax(InputActionAsset asset, int index) { m_Asset = asset; m_Index = index; }
            public InputControlScheme Done() => m_Asset.m_ControlSchemes[m_Index];

            private ControlSchemeSyntax Add(string path, bool optional, bool or)
            {
                var s = m_Asset.m_ControlSchemes[m_Index];
                s.m_DeviceRequirements = (s.m_DeviceRequirements ?? Array.Empty<InputControlScheme.DeviceRequirement>())
                    .Append(new InputControlScheme.DeviceRequirement { controlPath = path, isOptional = optional, isOR = or }).ToArray();
                m_Asset.m_ControlSchemes[m_Index] = s;
                return this;
            }

            public ControlSchemeSyntax WithBindingGroup(string bindingGroup)
            {
                var s = m_Asset.m_ControlSchemes[m_Index];
                s.m_BindingGroup = bindingGroup;
                m_Asset.m_ControlSchemes[m_Index] = s;
                return this;
            }

            public ControlSchemeSyntax WithRequiredDevice(string controlPath) => Add(controlPath, false, false);
            public ControlSchemeSyntax WithOptionalDevice(string controlPath) => Add(controlPath, true, false);
            public ControlSchemeSyntax OrWithRequiredDevice(string controlPath) => Add(controlPath, false, true);
        }
    }
}
