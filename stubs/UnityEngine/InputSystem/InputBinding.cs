// Stand-in for UnityEngine.InputSystem.InputBinding (Input System): a binding path with its override, groups and composite flags; also used as a mask.
using System;

namespace UnityEngine.InputSystem
{
    [Serializable]
    public struct InputBinding : IEquatable<InputBinding>
    {
        public const char Separator = ';';
        internal const string kSeparatorString = ";";

        [Flags]
        public enum DisplayStringOptions { DontUseShortDisplayNames = 1 << 0, DontOmitDevice = 1 << 1, DontIncludeInteractions = 1 << 2, IgnoreBindingOverrides = 1 << 3 }

        [SerializeField] private string m_Name;
        [SerializeField] internal string m_Id;
        [SerializeField] private string m_Path;
        [SerializeField] private string m_Interactions;
        [SerializeField] private string m_Processors;
        [SerializeField] private string m_Groups;
        [SerializeField] private string m_Action;
        [SerializeField] private bool m_IsComposite;
        [SerializeField] private bool m_IsPartOfComposite;
        [NonSerialized] private string m_OverridePath;
        [NonSerialized] private string m_OverrideInteractions;
        [NonSerialized] private string m_OverrideProcessors;

        public InputBinding(string path, string action = null, string groups = null, string processors = null, string interactions = null, string name = null)
        {
            this = default;
            m_Path = path; m_Action = action; m_Groups = groups; m_Processors = processors; m_Interactions = interactions; m_Name = name;
            m_Id = Guid.NewGuid().ToString();
        }

        public string name { get => m_Name; set => m_Name = value; }
        public Guid id { get => string.IsNullOrEmpty(m_Id) ? default : new Guid(m_Id); set => m_Id = value.ToString(); }
        public string path { get => m_Path; set => m_Path = value; }
        public string overridePath { get => m_OverridePath; set => m_OverridePath = value; }
        public string effectivePath => m_OverridePath ?? m_Path;
        public string interactions { get => m_Interactions; set => m_Interactions = value; }
        public string overrideInteractions { get => m_OverrideInteractions; set => m_OverrideInteractions = value; }
        public string effectiveInteractions => m_OverrideInteractions ?? m_Interactions;
        public string processors { get => m_Processors; set => m_Processors = value; }
        public string overrideProcessors { get => m_OverrideProcessors; set => m_OverrideProcessors = value; }
        public string effectiveProcessors => m_OverrideProcessors ?? m_Processors;
        public string groups { get => m_Groups; set => m_Groups = value; }
        public string action { get => m_Action; set => m_Action = value; }
        public bool isComposite { get => m_IsComposite; set => m_IsComposite = value; }
        public bool isPartOfComposite { get => m_IsPartOfComposite; set => m_IsPartOfComposite = value; }
        public bool hasOverrides => m_OverridePath != null || m_OverrideInteractions != null || m_OverrideProcessors != null;

        public static InputBinding MaskByGroup(string group) => new InputBinding { groups = group };
        public static InputBinding MaskByGroups(params string[] groups) => new InputBinding { groups = string.Join(kSeparatorString, groups) };

        internal static bool ListsShareElement(string a, string b) =>
            a != null && b != null && Array.Exists(a.Split(Separator), x => Array.Exists(b.Split(Separator), y => string.Equals(x.Trim(), y.Trim(), StringComparison.OrdinalIgnoreCase)));

        public bool Matches(InputBinding binding)
        {
            if (m_Path != null && !string.Equals(m_Path, binding.m_Path, StringComparison.OrdinalIgnoreCase)) return false;
            if (m_Action != null && !string.Equals(m_Action, binding.m_Action, StringComparison.OrdinalIgnoreCase)) return false;
            if (m_Name != null && !string.Equals(m_Name, binding.m_Name, StringComparison.OrdinalIgnoreCase)) return false;
            if (m_Groups != null && !ListsShareElement(m_Groups, binding.m_Groups)) return false;
            if (!string.IsNullOrEmpty(m_Id) && m_Id != binding.m_Id) return false;
            return true;
        }

        public string ToDisplayString(DisplayStringOptions options = default, InputControl control = null)
        {
            // Only IgnoreBindingOverrides and DontOmitDevice are read in this stub;
            // DontUseShortDisplayNames and DontIncludeInteractions have no effect, and interaction
            // names are never added, unlike the Input System, which includes them unless told not
            // to.
            var p = (options & DisplayStringOptions.IgnoreBindingOverrides) != 0 ? path : effectivePath;
            var o = (options & DisplayStringOptions.DontOmitDevice) != 0 ? InputControlPath.HumanReadableStringOptions.None : InputControlPath.HumanReadableStringOptions.OmitDevice;
            return InputControlPath.ToHumanReadableString(p, o, control);
        }

        public bool Equals(InputBinding other) => m_Path == other.m_Path && m_OverridePath == other.m_OverridePath && m_Action == other.m_Action
            && m_Groups == other.m_Groups && m_Name == other.m_Name && m_Interactions == other.m_Interactions && m_IsComposite == other.m_IsComposite && m_Id == other.m_Id;
        public override bool Equals(object obj) => obj is InputBinding b && Equals(b);
        public override int GetHashCode() => (m_Path, m_OverridePath, m_Action, m_Groups, m_Id).GetHashCode();
        public static bool operator ==(InputBinding left, InputBinding right) => left.Equals(right);
        public static bool operator !=(InputBinding left, InputBinding right) => !left.Equals(right);
        public override string ToString() => $"{m_Action}:{effectivePath}" + (string.IsNullOrEmpty(m_Groups) ? "" : $"[{m_Groups}]");
    }
}
