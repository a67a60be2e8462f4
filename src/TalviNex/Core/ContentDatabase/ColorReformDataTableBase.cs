/*
 * Abstract base for color reform tables that keeps ColorReformDataColumns rows in a serialized
 * list. It mirrors their keys into _keys before serialization and rebuilds a key-to-row dictionary
 * after deserialization or whenever LookupTable finds it null or empty. Subclasses supply the
 * reformability rows and the variation type, while ingredient and target come from the
 * ReformTypeSettingsDataTableAsset entry for ReformType.Color. Lookups return null for
 * unregistered IDs. Variant rows resolve to their source row through SourceItemKey, both in
 * GetSourceKeyColumns and for the color variations that GetColorVariationData returns.
 */
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public abstract class ColorReformDataTableBase : ReformDataTableBase<ColorReformDataColumns>,
                                                     IUniqueKeyTable<uint, ColorReformDataColumns>,
                                                     ISerializationCallbackReceiver
    {
        [SerializeField, HideInInspector]
        private List<uint> _keys;


        /// <summary>
        /// Protected so subclasses can reach the rows; it may be null, which the serialize and
        /// rebuild steps check before use.
        /// </summary>
        [SerializeField]
        protected List<ColorReformDataColumns> _values;

        private Dictionary<uint, ColorReformDataColumns> _lookupTable;


        [Obsolete]
        public abstract ColorVariationType VariationType { get; }


        public override ItemDefinition Ingredient
        {
            get
            {
                var table = GetTable<ReformTypeSettingsDataTableAsset>();
                if (table.TryGetIngredient(ReformType.Color, out var ingredient)) return ingredient;

                return null;
            }
        }

        public override ItemCategory Target
        {
            get
            {
                var table = GetTable<ReformTypeSettingsDataTableAsset>();
                if (table.TryGetTarget(ReformType.Color, out var target)) return target;

                return null;
            }
        }
        

        public Dictionary<uint, ColorReformDataColumns> LookupTable
        {
            get
            {
                // An empty dictionary is treated like a missing one, so a table with no rows
                // rebuilds on each access.
                if ((_lookupTable is null) || (_lookupTable.Count <= 0)) UpdateLookupTable();

                return _lookupTable;
            }
        }


        /// <summary>
        /// Returns the key list as last written by OnBeforeSerialize, not a copy.
        /// </summary>
        public IReadOnlyCollection<uint> Keys => _keys;


        public IReadOnlyCollection<ColorReformDataColumns> Values => _values;


        public override bool IsRegistered(uint itemDefinitionID)
        {
            return LookupTable.ContainsKey(itemDefinitionID);
        }


        public override bool IsSourceItem(uint itemDefinitionID)
        {
            if (!IsRegistered(itemDefinitionID)) return false;

            return LookupTable[itemDefinitionID].IsSourceItem;
        }


        public override ColorReformDataColumns GetColumns(uint itemDefinitionID)
        {
            if (!LookupTable.ContainsKey(itemDefinitionID)) return null;

            return LookupTable[itemDefinitionID];
        }


        public override ColorReformDataColumns GetSourceKeyColumns(uint itemDefinitionID)
        {
            if (!LookupTable.ContainsKey(itemDefinitionID)) return null;

            var targetData = LookupTable[itemDefinitionID];

            // Source rows (SourceItemKey 0) return themselves; a variant follows one link to the
            // row under its SourceItemKey, and null is returned with an error logged if that row
            // is absent.
            if (targetData.IsSourceItem) return LookupTable[itemDefinitionID];


            if (!LookupTable.TryGetValue(targetData.SourceItemKey, out var sourceData))
            {
                Debug.LogError($"[리폼] 입력한 변형 아이템 키({targetData.Key})에 설정된 원본 아이템 키에 대한 데이터가 존재하지 않습니다.");

                return null;
            }

            return sourceData;
        }


        public override ColorReformDataColumns GetSourceKeyColumns(ColorReformDataColumns columns)
        {
            if (columns.IsSourceItem) return columns;

            if (!LookupTable.TryGetValue(columns.SourceItemKey, out var sourceData))
            {
                Debug.LogError($"[리폼] 입력한 변형 아이템 키({columns.Key})에 설정된 원본 아이템 키에 대한 데이터가 존재하지 않습니다.");

                return null;
            }

            return sourceData;
        }


        /// <summary>
        /// Runs as an iterator, so nothing executes until enumerated, and an unregistered ID yields
        /// an empty sequence. For a variant with key 200 and source key 100, the entries come from
        /// the row stored under 100.
        /// </summary>
        public IEnumerable<ColorVariationInfo> GetColorVariationData(uint itemDefinitionID)
        {
            if (!IsRegistered(itemDefinitionID)) yield break;

            var columns = LookupTable[itemDefinitionID];

            IEnumerable<ColorVariationInfo> variationInfos;

            // 원본 아이템이라면, 자신의 데이터가 변경사항이 없을 가능성이 있기에 검사는 항상 원본 아이템으로 수행합니다.
            if (IsSourceItem(itemDefinitionID))
                variationInfos = columns.ColorVariationInfos;
            else
                variationInfos = LookupTable[columns._sourceItemKey].ColorVariationInfos;

            if (variationInfos is null) yield break;

            foreach (var variationInfo in variationInfos) yield return variationInfo;
        }


        public void OnBeforeSerialize()
        {
            _keys ??= new();

            _keys.Clear();

            if (_values is null) return;

            // One key per row, with 0 for a null row, keeps _keys index-aligned with _values.
            for (var i = 0; i < _values.Count; i++)
                if (_values[i] == null)
                    _keys.Add(0);
                else
                    _keys.Add(_values[i].Key);
        }


        public void OnAfterDeserialize()
        {
            UpdateLookupTable();
        }


        private void UpdateLookupTable()
        {
            _lookupTable ??= new();

            _lookupTable.Clear();

            if (_values is null) return;

            // Pairs by index up to the shorter list; for duplicate keys only the first row is
            // kept.
            for (var i = 0; i < _keys.Count && i < _values.Count; i++)
                if (!_lookupTable.ContainsKey(_keys[i]))
                    _lookupTable[_keys[i]] = _values[i];
        }
    }
}
