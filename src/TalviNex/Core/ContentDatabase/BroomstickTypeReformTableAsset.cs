/*
 * Holds the broomstick-type reform rows as a serialized list of BroomstickTypeReformDataColumns
 * and answers lookups by item definition ID through a dictionary built from a parallel key list.
 * Before Unity serializes, OnBeforeSerialize copies each row's Key into _newKeys at the same
 * index. After deserialization, UpdateLookupTable pairs keys and rows index by index into
 * _lookupTable. The LookupTable property rebuilds that dictionary whenever it is null or empty,
 * and every query method reads through it. Ingredient and Target come from the shared
 * ReformTypeSettingsDataTableAsset entry for ReformType.BroomstickType, and GetSourceKeyColumns
 * resolves a variant row to its source row through SourceItemKey.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.LowLevelData;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    public class BroomstickTypeReformTableAsset : ReformDataTableBase<BroomstickTypeReformDataColumns>,
                                                  IUniqueKeyTable<uint, BroomstickTypeReformDataColumns>,
                                                  ISerializationCallbackReceiver
    {
        /// <summary>
        /// Keys parallel to _values, one per row at the same index, each held in a UIntPtr built
        /// from the uint key and read back with a (uint) cast or its Value; the list is rewritten
        /// on every serialize.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<UIntPtr> _newKeys;


        [SerializeField]
        private List<BroomstickTypeReformDataColumns> _values = new();

        /// <summary>
        /// Built from _newKeys and _values and never serialized; read it through LookupTable so it
        /// is rebuilt when needed.
        /// </summary>
        private Dictionary<uint, BroomstickTypeReformDataColumns> _lookupTable;

        [FormerlySerializedAs("_determineDatas")] [SerializeField]
        private List<BroomstickReformabilityTableData> _reformabilityDataTable;


        public override ItemDefinition Ingredient
        {
            get
            {
                var table = GetTable<ReformTypeSettingsDataTableAsset>();
                if (!table.TryGetIngredient(ReformType.BroomstickType, out var ingredient)) return null;
                return ingredient;
            }
        }


        public override ItemCategory Target
        {
            get
            {
                var table = GetTable<ReformTypeSettingsDataTableAsset>();
                if (!table.TryGetTarget(ReformType.BroomstickType, out var target)) return null;
                return target;
            }
        }


        public override IEnumerable<ReformabilityTableData> ReformabilityDataTable => _reformabilityDataTable;


        /// <summary>
        /// Creates a new list on every call by unwrapping each stored key, so it reflects _newKeys
        /// as last serialized rather than the current _values.
        /// </summary>
        public IReadOnlyCollection<uint> Keys => _newKeys.Select(x => x.Value).ToList();

        public IReadOnlyCollection<BroomstickTypeReformDataColumns> Values => _values;


        public override bool IsRegistered(uint itemDefinitionID)
        {
            return LookupTable.ContainsKey(itemDefinitionID);
        }


        public override bool IsSourceItem(uint itemDefinitionID)
        {
            if (!IsRegistered(itemDefinitionID)) return false;

            return LookupTable[itemDefinitionID].IsSourceItem;
        }

        public Dictionary<uint, BroomstickTypeReformDataColumns> LookupTable
        {
            get
            {
                // An empty dictionary also counts as unbuilt, so a table with no rows rebuilds on
                // every access.
                if ((_lookupTable is null) || (_lookupTable.Count <= 0)) UpdateLookupTable();

                return _lookupTable;
            }
        }


        public override BroomstickTypeReformDataColumns GetColumns(uint itemDefinitionID)
        {
            var lookupTable = LookupTable;


            if (!lookupTable.ContainsKey(itemDefinitionID)) return null;

            return lookupTable[itemDefinitionID];
        }


        public override BroomstickTypeReformDataColumns GetSourceKeyColumns(uint itemDefinitionID)
        {
            if (!LookupTable.ContainsKey(itemDefinitionID)) return null;

            var targetData = LookupTable[itemDefinitionID];

            // A row whose SourceItemKey is 0 is its own source; otherwise only one link is
            // followed, e.g. key 20 with SourceItemKey 10 returns the row stored under 10.
            if (targetData.IsSourceItem) return LookupTable[itemDefinitionID];


            // When no row exists under the source key, an error naming the variant's key is logged
            // and null is returned.
            if (!LookupTable.TryGetValue(targetData.SourceItemKey, out var sourceData))
            {
                Debug.LogError($"[리폼] 입력한 변형 아이템 키({targetData.Key})에 설정된 원본 아이템 키에 대한 데이터가 존재하지 않습니다.");

                return null;
            }

            return sourceData;
        }

        public override BroomstickTypeReformDataColumns GetSourceKeyColumns(
            BroomstickTypeReformDataColumns columns)
        {
            if (columns.IsSourceItem) return columns;

            if (!LookupTable.TryGetValue(columns.SourceItemKey, out var sourceData))
            {
                Debug.LogError($"[리폼] 입력한 변형 아이템 키({columns.Key})에 설정된 원본 아이템 키에 대한 데이터가 존재하지 않습니다.");

                return null;
            }

            return sourceData;
        }


        public void OnBeforeSerialize()
        {
            _newKeys ??= new();

            _newKeys.Clear();

            // Writes one key per row, using 0 for a null row, so that _newKeys stays index-aligned
            // with _values.
            for (var i = 0; i < _values.Count; i++)
                if (_values[i] == null)
                    _newKeys.Add(new(0));
                else
                    _newKeys.Add(new(_values[i].Key));
        }


        public void OnAfterDeserialize()
        {
            UpdateLookupTable();
        }
        
        
        private void UpdateLookupTable()
        {
            _lookupTable ??= new();

            _lookupTable.Clear();

            // Pairs keys and rows by index up to the shorter list; for a duplicate key the first
            // row is kept and later ones are ignored.
            for (var i = 0; i < _newKeys.Count && i < _values.Count; i++)
                if (!_lookupTable.ContainsKey((uint)_newKeys[i]))
                    _lookupTable[(uint)_newKeys[i]] = _values[i];
        }
    }
}
