using System;
using System.Collections.Generic;
using TalviNex.AudioControl;
using UnityEngine;

namespace TalviNex.Core.DataAsset
{
    /// <summary>
    /// A shared string-to-int table (e.g. audio ID to priority) that several components read instead of each
    /// keeping its own copy.
    /// </summary>
    [CreateAssetMenu(menuName = "TalviNex/리소스/StringToIntAsset")]
    public class StringToIntAsset : ScriptableObject
    {
        [Serializable]
        private struct Entry
        {
            public string Key;
            public int Value;
        }

        [SerializeField] private List<Entry> _entries = new List<Entry>();

        public int Count => _entries.Count;

        public bool TryGetValue(string key, out int value)
        {
            int index = _entries.FindIndex(x => x.Key == key);
            value = index >= 0 ? _entries[index].Value : default;
            return index >= 0;
        }

        /// <summary>
        /// A new dictionary of the entries; a repeated key keeps its last value.
        /// </summary>
        public StringPrioritySerializableDictionary ToDictionary()
        {
            var dictionary = new StringPrioritySerializableDictionary();
            foreach (var entry in _entries)
            {
                if (entry.Key != null)
                    dictionary[entry.Key] = entry.Value;
            }

            return dictionary;
        }
    }
}
