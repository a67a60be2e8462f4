// Stand-in for UnityEngine.Localization.Tables.StringTableEntry (Localization): a key and its localized text.
using UnityEngine.Localization.Settings;

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        public StringTable Table { get; internal set; }
        public string Key { get; set; }
        public long KeyId { get; set; }
        public string Value { get; set; }
        public string LocalizedValue => Value;
        /// <summary>
        /// IsSmart defaults to true here, whereas a Unity entry is not smart unless it is marked
        /// smart.
        /// </summary>
        public bool IsSmart { get; set; } = true;
        public string GetLocalizedString(params object[] args) =>
            args == null || args.Length == 0 ? Value : LocalizationSettings.StringDatabase.SmartFormatter.Format(Value, args);
        public override string ToString() => $"{Key}: {Value}";
    }
}
