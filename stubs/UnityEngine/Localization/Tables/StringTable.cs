// Stand-in for UnityEngine.Localization.Tables.StringTable (Localization): one locale's entries of a string table collection, registered by the player.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Localization.Tables
{
    public class StringTable : ScriptableObject
    {
        private readonly Dictionary<string, StringTableEntry> m_Entries = new Dictionary<string, StringTableEntry>();

        public string TableCollectionName { get; set; }
        public LocaleIdentifier LocaleIdentifier { get; set; }
        public ICollection<StringTableEntry> Values => m_Entries.Values;
        public int Count => m_Entries.Count;

        /// <summary>
        /// KeyId here is the entry count plus one at insertion, while Unity assigns ids from the
        /// collection's shared table data.
        /// </summary>
        public StringTableEntry AddEntry(string key, string localized)
        {
            if (!m_Entries.TryGetValue(key, out var entry))
                m_Entries[key] = entry = new StringTableEntry { Table = this, Key = key, KeyId = m_Entries.Count + 1 };
            entry.Value = localized;
            return entry;
        }

        public StringTableEntry GetEntry(string key) => key != null && m_Entries.TryGetValue(key, out var e) ? e : null;
        public StringTableEntry GetEntry(long keyId) => m_Entries.Values.FirstOrDefault(e => e.KeyId == keyId);
        public StringTableEntry GetEntryFromReference(TableEntryReference entryReference) =>
            entryReference.ReferenceType == TableEntryReference.Type.Name ? GetEntry(entryReference.Key) : GetEntry(entryReference.KeyId);
        public bool RemoveEntry(string key) => m_Entries.Remove(key);
        public override string ToString() => $"{TableCollectionName}({LocaleIdentifier.Code})";
    }
}
