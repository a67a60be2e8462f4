/*
 * Maps prop IDs to workbench rows, each naming a stats key and an optional accelerator key, and
 * resolves them into a WorkbenchInfoArgs. TryGetStats finds the row in its own dictionary. It then
 * reads the stats table, and the accelerator table if a key is set, through
 * ContentDatabaseHandler. The dictionary is built from the serialized _keys and _values after
 * loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase.Workbench
{
    
    [MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "ManufactureMachineTableAsset")]
    public class WorkbenchTableAsset : ContentTableBase, 
        IUniqueKeyTable<WorkbenchTableAsset.Column>, 
        IUniqueKeyTable<string, WorkbenchTableAsset.Column>, 
        ISerializationCallbackReceiver
    {
        private const string GROUP_KEY = "꾸미기 카탈로그 ID";
        
        [SerializeField, HideInInspector]
        private List<string> _keys = new List<string>();

        [SerializeField]
        private List<Column> _values = new List<Column>();
        
        private Dictionary<string, Column> _lookupTable;

        /// <summary>
        /// Returns false when the ID is empty or has no row, or when the row's stats key is empty
        /// or not found in WorkbenchStatsTableAsset. A missing or unknown accelerator key still
        /// returns true, with AcceleratorStats left null.
        /// </summary>
        public bool TryGetStats(string propID, out WorkbenchInfoArgs statsData)
        {
            statsData = null;
            if (string.IsNullOrEmpty(propID))
            {
                return false;
            }
            
            // Rebuilt lazily when empty, so a table with no rows rebuilds on every call.
            if (_lookupTable == null || _lookupTable.Count == 0)
            {
                UpdateLookupTable();
            }

            if (!_lookupTable.TryGetValue(propID, out var column) || column == null)
            {
                return false;
            }
            
            if (string.IsNullOrEmpty(column.StatsKey))
            {
                return false;
            }
            
            
            if (!ContentDatabaseHandler.GetTable<WorkbenchStatsTableAsset>().TryGetColumn(
                    column.StatsKey, out var colStats) || colStats == null)
            {
                return false;
            }
            
            statsData = new WorkbenchInfoArgs
            {
                BaseStats = colStats.Data,
                StatsMetadata = colStats.Metadata,
            };
            
            if (!string.IsNullOrEmpty(column.AcceleratorStatsKey)
                && ContentDatabaseHandler.GetTable<WorkbenchAcceleratorTableAsset>()
                    .TryGetColumn(column.AcceleratorStatsKey, out var colAccelerator))
            {
                statsData.AcceleratorStats = colAccelerator.Data;
            }

            return true;
        }

        public IReadOnlyCollection<string> Keys => _keys;

        public IReadOnlyCollection<Column> Values => _values;


        /// <summary>
        /// Pairs entries by index up to the shorter list; the first of any duplicate key wins.
        /// </summary>
        internal void UpdateLookupTable()
        {
            _lookupTable ??= new Dictionary<string, Column>();
            
            _lookupTable.Clear();
            for (int index = 0; index < _keys.Count && index < _values.Count; index++)
            {
                if (!_lookupTable.ContainsKey(_keys[index]))
                {
                    _lookupTable[_keys[index]] = _values[index];
                }
            }
        }

        /// <summary>
        /// Nothing is written here, so _keys is saved as it stands. Unlike the stats table, it is
        /// not rebuilt from each Column.Key.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            UpdateLookupTable();
        }

        
        [System.Serializable]
        public class Column
        {
            [field: SerializeField]
            public string Key { get; internal set; }

            [field: SerializeField]
            [field: FormerlySerializedAs("<MachineStatsKey>k__BackingField")]
            [field: HideInInspector]
            public string StatsKey { get; internal set; }

            [field: SerializeField]
            [field: HideInInspector]
            public string AcceleratorStatsKey { get; internal set; }
            
        }
    }
    
    /// <summary>
    /// BaseStats refers to the same stats object held by the stats table row, so changing it
    /// changes the table's data.
    /// </summary>
    [MovedFrom(true, "TalviNex.Core.ContentDatabase.Manufacture", null, "ManufactureMachineData")]
    public class WorkbenchInfoArgs
    {
        public WorkbenchStatsData BaseStats;
        public WorkbenchStatsMetadata StatsMetadata;
        public WorkbenchAcceleratorStatsData AcceleratorStats;
    }
}
