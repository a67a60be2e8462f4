/*
 * Maps each ReformType to a SettingsData holding its ingredient item, target category, sprites and
 * localized UI strings, which reform tables query through TryGetIngredient and TryGetTarget. Rows
 * are edited as a serialized list of Columns, and OnBeforeSerialize copies each row's Key into
 * _keys. UpdateLookupTable pairs keys and rows by index into _lookupTable after deserialization,
 * or when a Try method finds the dictionary null or empty. Enumeration, Keys and Values read
 * _lookupTable directly without that rebuild, so they show whatever was last built.
 */
using System.Collections;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.Core.DataAsset;
using UnityEngine;
using UnityEngine.Localization;


namespace TalviNex.Core.ContentDatabase
{
    public class ReformTypeSettingsDataTableAsset : ContentTableBase, ISerializationCallbackReceiver,
                                                     IUniqueKeyTable<ReformType, ReformTypeSettingsDataTableAsset.SettingsData>,
                                                     IEnumerable<KeyValuePair<ReformType, ReformTypeSettingsDataTableAsset.SettingsData>>
    {
        /// <summary>
        /// Index-aligned copy of each row's ReformType, rewritten on every serialize.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<ReformType> _keys;


        [SerializeField]
        private List<Columns> _values;


        /// <summary>
        /// Starts empty, so the first Try call rebuilds it if deserialization has not already done
        /// so.
        /// </summary>
        private Dictionary<ReformType, SettingsData> _lookupTable = new();


        public bool TryGetIngredient(ReformType type, out ItemDefinition ingredient)
        {
            if (_lookupTable is null || _lookupTable.Count <= 0) UpdateLookupTable();

            // A missing type logs an error with this asset as context, sets the out value to null
            // and returns false.
            if (!_lookupTable.ContainsKey(type))
            {
                Debug.LogError($"[리폼] 입력한 리폼 타입{type}은 등록되어 있지 않습니다. 만약, 존재하는 타입이라면 데이터 테이블에 추가해주세요.", this);
                ingredient = null;

                return false;
            }

            ingredient = _lookupTable[type].Ingredient;

            return true;
        }


        public bool TryGetTarget(ReformType type, out ItemCategory target)
        {
            if (_lookupTable is null || _lookupTable.Count <= 0) UpdateLookupTable();

            if (!_lookupTable.ContainsKey(type))
            {
                Debug.LogError($"[리폼] 입력한 리폼 타입{type}은 등록되어 있지 않습니다. 만약, 존재하는 타입이라면 데이터 테이블에 추가해주세요.", this);
                target = null;

                return false;
            }

            target = _lookupTable[type].TargetCategory;

            return true;
        }


        /// <summary>
        /// Unlike the ingredient and target lookups, a missing type here returns false without
        /// logging.
        /// </summary>
        public bool TryGetSettingsDataByType(ReformType type, out SettingsData settingsData)
        {
            if (_lookupTable is null || _lookupTable.Count <= 0) UpdateLookupTable();

            if (!_lookupTable.ContainsKey(type))
            {
                settingsData = null;

                return false;
            }

            settingsData = _lookupTable[type];

            return true;
        }


        public void OnBeforeSerialize()
        {
            _keys ??= new();

            _keys.Clear();

            if (_values is null) return;

            // A null row gets ReformType.Color as a placeholder key so _keys stays aligned with
            // _values.
            for (var i = 0; i < _values.Count; i++)
                if (_values[i] == null)
                    _keys.Add(ReformType.Color);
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

            // Pairs by index up to the shorter list and stores only each row's Data; for a
            // repeated ReformType the first row wins.
            for (var i = 0; i < _keys.Count && i < _values.Count; i++)
                if (!_lookupTable.ContainsKey(_keys[i]))
                    _lookupTable[_keys[i]] = _values[i].Data;
        }


        public IEnumerator<KeyValuePair<ReformType, SettingsData>> GetEnumerator()
        {
            return _lookupTable.GetEnumerator();
        }


        IEnumerator IEnumerable.GetEnumerator()
        {
            return _lookupTable.GetEnumerator();
        }


        /// <summary>
        /// These are live views of the dictionary's key and value collections, not snapshots.
        /// </summary>
        public IReadOnlyCollection<ReformType> Keys => _lookupTable.Keys;

        public IReadOnlyCollection<SettingsData> Values => _lookupTable.Values;


        /// <summary>
        /// Per-type settings; each Localized property fetches the text of its LocalizedString
        /// through GetLocalizedStringSafe on every access rather than caching it.
        /// </summary>
        [System.Serializable]
        public class SettingsData
        {
            public ItemDefinition              Ingredient;
            public ItemCategory                TargetCategory;
            public IndexedSpritesAsset         CategorySprite;
            public Sprite                      ResultBackgroundSprite;
            public Sprite                      PickerDefaultSprite;
            public Sprite                      PickerFallbackSprite;
            public LocalizedString             CategoryName;
            public LocalizedString             CategoryHelpDescription;
            public LocalizedString             AlreadySelectedNotification;
            public LocalizedString             IngredientRequiredNotification;
            public string LocalizedCategoryName => CategoryName.GetLocalizedStringSafe();
            public string LocalizedCategoryHelpDescription => CategoryHelpDescription.GetLocalizedStringSafe();
            public string LocalizedAlreadySelectedNotification => AlreadySelectedNotification.GetLocalizedStringSafe();
            public string LocalizedIngredientRequiredNotification => IngredientRequiredNotification.GetLocalizedStringSafe();

            private const string GROUP_UI_CATEGORY_NAME = "ui/CategoryName";
            private const string GROUP_UI_CATEGORY_HELP_DESC = "ui/CategoryHelpDescription";
            private const string GROUP_UI_ALREADY_SELECTED_NOTIFICATION = "ui/AlreadySelectedNotification";
            private const string GROUP_UI_INGREDIENT_REQUIRED_NOTIFICATION = "ui/IngredientRequiredNotification";
            
            
            private const string GROUP_LAYOUT_UI_CATEGORY_NAME = "ui/CategoryName/horizontal";
            private const string GROUP_LAYOUT_UI_CATEGORY_HELP_DESC = "ui/CategoryHelpDescription/horizontal";
            private const string GROUP_LAYOUT_UI_ALREADY_SELECTED_NOTIFICATION = "ui/AlreadySelectedNotification/horizontal";
            private const string GROUP_LAYOUT_UI_INGREDIENT_REQUIRED_NOTIFICATION = "ui/IngredientRequiredNotification/horizontal";
        }


        [System.Serializable]
        private class Columns
        {
            /// <summary>
            /// Defaults to BroomstickType with a fresh SettingsData, so a Columns created in code
            /// starts with a key and a non-null Data.
            /// </summary>
            [SerializeField]
            public ReformType Key = ReformType.BroomstickType;

            [SerializeField]
            public SettingsData Data = new();
        }
    }
}
