/*
 * Stores accelerator columns as a serialized list and serves them by key through a dictionary
 * built from a parallel key list. Before serialization each column's key is copied into that list;
 * after deserialization the dictionary is rebuilt from both lists. TryGetColumn rebuilds it again
 * when it is missing or empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TriInspector;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase.Workbench
{
    [MovedFrom(true, sourceNamespace: "TalviNex.Core.ContentDatabase.Manufacture", sourceClassName: "ManufactureWorkbenchAcceleratorTableAsset")]
    public class WorkbenchAcceleratorTableAsset : ContentTableBase, IUniqueKeyTable<WorkbenchAcceleratorTableAsset.Column>, ISerializationCallbackReceiver
    {
        public bool TryGetColumn(string key, out Column column)
        {
            column = null;

            if (string.IsNullOrEmpty(key))
                return false;

            // An empty lookup triggers a rebuild, so with no columns every call rebuilds before
            // returning false.
            if (_lookupTable == null || _lookupTable.Count == 0)
                UpdateLookupTable();

            return _lookupTable.TryGetValue(key, out column);
        }

        public IReadOnlyCollection<string> Keys => _keys;
        public IReadOnlyCollection<Column> Values => _values;

        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            _keys.Clear();
            for (int i = 0; i < _values.Count; i++)
            {
                if (_values[i] == null)
                {
                    // A null column still gets an entry so keys stay index-aligned with _values;
                    // its empty key is never found, since TryGetColumn rejects empty keys.
                    _keys.Add(string.Empty);
                }
                else
                {
                    _keys.Add(_values[i].Key);
                }
            }
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize() => UpdateLookupTable();

        private Dictionary<string, Column> _lookupTable;

        [SerializeField, HideInInspector]
        private List<string> _keys = new List<string>();
        [SerializeField]
        private List<Column> _values = new List<Column>();

        private void UpdateLookupTable()
        {
            if (_lookupTable == null)
                _lookupTable = new Dictionary<string, Column>();

            _lookupTable.Clear();
            for (int i = 0; i < _keys.Count && i < _values.Count; i++)
            {
                // The first column wins for a repeated key: columns keyed "A", "B", "A" leave "A"
                // mapped to the column at index 0.
                if (!_lookupTable.ContainsKey(_keys[i]))
                    _lookupTable[_keys[i]] = _values[i];
            }
        }

        [Serializable]
        public class Column
        {
            public Column() { }

            public Column(string predefinedKey) => Key = predefinedKey;

            [field: SerializeField]
            public string Key { get; internal set; }

            // Data
            [field: SerializeReference, HideReferencePicker]
            public WorkbenchAcceleratorStatsData Data { get; private set; }

            [field: SerializeField, HideInInspector]
            public bool IsMigrated { get; private set; }
        }
    }
}
