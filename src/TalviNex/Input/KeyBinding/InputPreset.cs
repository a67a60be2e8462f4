/*
 * A serializable preset with a localized display name and a list of entries, each pairing an ID
 * with an override path that may be null.
 */
using UnityEngine.Localization;

namespace TalviNex.Input.KeyBinding
{
    [System.Serializable]
    public class InputPreset
    {
        public LocalizedString DisplayName = null!;
        public OverrideEntry[] OverrideEntries = null!;

        [System.Serializable]
        public class OverrideEntry
        {
            public string ID = null!;
            public string? OverridePath = null!;
        }
    }
}
