/*
 * Stores the decoration data used for grid building: ordered main and sub category lists, theme
 * rarity ratios, theme records, icons and base prop prices. Themes are serialized as a list and
 * indexed by GUID in a dictionary that is built on demand. That dictionary also backs the
 * IUniqueKeyTable key and value views, and the first record for each GUID wins. Unity's
 * serialization callbacks keep the two in step: before saving, themes in the hidden legacy
 * dictionary are moved into the list, and after loading the index is rebuilt. Item icons fall back
 * from sub category to main category to a default sprite. The static comparers order GUIDs by
 * their position in the category lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex.Core.ContentDatabase
{
    public class GridBuildingInfoTableAsset : ContentTableBase, IUniqueKeyTable<GridBuildingThemeInfo>, 
        ISerializationCallbackReceiver
    {
        #region SerializeFields
        /// <summary>
        /// Returned by GetItemIcon whenever the prop, its sub category, the main category or both
        /// category item icons are missing.
        /// </summary>
        [SerializeField] private Sprite CategoryIcon_defaultItemIcon;

        [SerializeField]
        private List<GridBuildingMainCategoryInfo> _mainCategoryFields = new ();

        [SerializeField]
        private List<GridBuildingSubCategoryInfo> _subCategoryFields = new ();

        [SerializeField]
        private GridBuildingThemeRarityInfo[] _themeRarityFields;

        /// <summary>
        /// Legacy theme storage. Kept only so MigrateLegacyThemeFields can copy its entries into
        /// _newThemeFields and then empty it.
        /// </summary>
        [SerializeField] [HideInInspector]
        [Obsolete("이 데이터는 더 이상 사용하지 않습니다.")]
        private SerializableDictionary<string, GridBuildingThemeInfo> _themeFields;

        /// <summary>
        /// The serialized theme list. A GUID may appear more than once here, but the lookup keeps
        /// only the first record with it.
        /// </summary>
        [SerializeField]
        private List<GridBuildingThemeInfo> _newThemeFields;
        #endregion

        /// <summary>
        /// GUID index over _newThemeFields. Unity does not serialize a Dictionary, so it is rebuilt
        /// after deserialization or on first access through the properties below.
        /// </summary>
        private Dictionary<string, GridBuildingThemeInfo> _themeFieldsLookupTable;

        #region Properties
        [field: SerializeField] public Sprite MainCategoryIcon_TotalDeselected { get; private set; }
        [field: SerializeField] public Sprite MainCategoryIcon_TotalSelected { get; private set; }
        [field: SerializeField] public Sprite MainCategoryIcon_TotalDisabled { get; private set; }
        [field: SerializeField] public Sprite SubCategoryIcon_Total { get; private set; }
        [field: SerializeField] public LocalizedString DefaultItemNameFormatTemplate { get; private set; }

        public IReadOnlyList<GridBuildingMainCategoryInfo> MainCategories => _mainCategoryFields;
        public IReadOnlyList<GridBuildingSubCategoryInfo> SubCategories => _subCategoryFields;

        /// <summary>
        /// Builds the index on first use, so it stays valid even if no deserialization callback has
        /// run yet.
        /// </summary>
        public IReadOnlyDictionary<string, GridBuildingThemeInfo> ThemeFields
        {
            get
            {
                if (_themeFieldsLookupTable == null)
                {
                    CacheThemeFieldsLookupTable();
                }

                return _themeFieldsLookupTable;
            }
        }

        /// <summary>
        /// Same lazy build as ThemeFields, so IUniqueKeyTable callers see the deduplicated GUID
        /// set.
        /// </summary>
        IReadOnlyCollection<string> IUniqueKeyTable<string, GridBuildingThemeInfo>.Keys
        {
            get
            {
                if (_themeFieldsLookupTable == null)
                {
                    CacheThemeFieldsLookupTable();
                }

                return _themeFieldsLookupTable.Keys;
            }
        }

        IReadOnlyCollection<GridBuildingThemeInfo> IUniqueKeyTable<string, GridBuildingThemeInfo>.Values
        {
            get
            {
                if (_themeFieldsLookupTable == null)
                {
                    CacheThemeFieldsLookupTable();
                }

                return _themeFieldsLookupTable.Values;
            }
        }
        #endregion

        #region Category
        /// <summary>
        /// Returns an empty string, not null, when no sub category has this GUID.
        /// </summary>
        public string GetMainGUIDFromSub(string subCategoryGUID)
        {
            var subCategoryInfo = SubCategories.FirstOrDefault(x => x.GUID == subCategoryGUID);

            return subCategoryInfo?.MainCategoryGUID ?? string.Empty;
        }

        /// <summary>
        /// Returns null when no main category has the GUID. If a GUID is listed twice, the first
        /// entry wins.
        /// </summary>
        public GridBuildingMainCategoryInfo GetMainCategoryInfo(string mainCategoryGUID)
        {
            return _mainCategoryFields.FirstOrDefault(x => x.GUID == mainCategoryGUID);
        }

        public GridBuildingSubCategoryInfo GetSubCategoryInfo(string subCategoryGUID)
        {
            return _subCategoryFields.FirstOrDefault(x => x.GUID == subCategoryGUID);
        }

        /// <summary>
        /// Picks the most specific icon that exists. For example, a prop whose sub category has no
        /// item icon but whose main category has one gets the main category's icon. Missing records
        /// at any step give the default icon.
        /// </summary>
        public Sprite GetItemIcon(string propID)
        {
            if (!PropDatabase.TryGet<IGridBuildingAsset>(propID, out var asset))
            {
                return CategoryIcon_defaultItemIcon;
            }
            
            var subCategoryInfo = GetSubCategoryInfo(asset.SubCategoryGUID);
            
            if (subCategoryInfo == null)
            {
                return CategoryIcon_defaultItemIcon;
            }

            if (subCategoryInfo.Icon_itemIcon != null)
            {
                return subCategoryInfo.Icon_itemIcon;
            }
            
            var mainCategoryInfo = GetMainCategoryInfo(subCategoryInfo.MainCategoryGUID);
            
            if (mainCategoryInfo == null)
            {
                return CategoryIcon_defaultItemIcon;
            }
            
            if (mainCategoryInfo.Icon_itemIcon != null)
            {
                return mainCategoryInfo.Icon_itemIcon;
            }
            
            return CategoryIcon_defaultItemIcon;
        }

        /// <summary>
        /// Puts nulls after all GUIDs and orders the rest by index in _mainCategoryFields of the
        /// table from GetTable, not this instance. A GUID not in the list gets index -1 and sorts
        /// before every listed GUID. A new comparer is created on each access.
        /// </summary>
        public static Comparer<string> MainCategoryGUIDComparer =>
            Comparer<string>.Create(
                (a, b) =>
                {
                    if (a == null && b == null)
                    {
                        return 0;
                    }

                    if (a == null)
                    {
                        return 1;
                    }

                    if (b == null)
                    {
                        return -1;
                    }


                    var table = ContentTableBase.GetTable<GridBuildingInfoTableAsset>()._mainCategoryFields;

                    var aIndex = table.FindIndex(x => x.GUID == a);
                    var bIndex = table.FindIndex(x => x.GUID == b);

                    return aIndex.CompareTo(bIndex);
                });

        /// <summary>
        /// Same ordering as MainCategoryGUIDComparer, using the sub category list's order.
        /// </summary>
        public static Comparer<string> SubCategoryGUIDComparer =>
            Comparer<string>.Create(
                (a, b) =>
                {
                    if (a == null && b == null)
                    {
                        return 0;
                    }

                    if (a == null)
                    {
                        return 1;
                    }

                    if (b == null)
                    {
                        return -1;
                    }


                    var table = ContentTableBase.GetTable<GridBuildingInfoTableAsset>()._subCategoryFields;

                    var aIndex = table.FindIndex(x => x.GUID == a);
                    var bIndex = table.FindIndex(x => x.GUID == b);

                    return aIndex.CompareTo(bIndex);
                });
        #endregion

        #region Theme
        /// <summary>
        /// Reads the index directly without building it, so it depends on deserialization or an
        /// earlier property access having filled it. An unknown GUID logs a warning and gives null.
        /// </summary>
        public GridBuildingThemeInfo GetThemeInfo(string guid)
        {
            if (_themeFieldsLookupTable.TryGetValue(guid, out var info))
            {
                return info;
            }
            
            Debug.LogWarning($"[GridBuildingInfoTableAsset] key='{guid}'는 목록에 없는 값입니다.");
            return null;
        }

        /// <summary>
        /// Looks up the theme through the table from GetTable, then its rarity. Either a missing
        /// theme or a missing rarity entry logs a warning and gives 0.
        /// </summary>
        public float GetThemeRarityRatio(string guid)
        {
            var themeInfo = GetTable<GridBuildingInfoTableAsset>().GetThemeInfo(guid);

            if (themeInfo == null)
            {
                Debug.LogWarning($"[GridBuildingInfoTableAsset] key='{guid}'의 테마 데이터가 없습니다.");
                return 0f;
            }

            if (!TryGetThemeRarityRatio(themeInfo.Rarity, out float rarityRatio))
            {
                Debug.LogWarning($"[{nameof(GridBuildingInfoTableAsset)}] "+
                                 $"key='{guid}'의 희귀도 데이터가 없습니다. (rarity='{themeInfo.Rarity}')");

                return 0f;
            }

            return rarityRatio;
        }

        /// <summary>
        /// Uses the first rarity entry that matches. When none matches, it returns false with the
        /// ratio at 0.
        /// </summary>
        public bool TryGetThemeRarityRatio(GridBuildingThemeRarity rarity, out float rarityRatio)
        {
            rarityRatio = 0f;

            var rarityInfo = Array.Find(_themeRarityFields, x => x.Rarity == rarity);

            if (rarityInfo == null)
            {
                return false;
            }

            rarityRatio = rarityInfo._ratio;

            return true;
        }

        /// <summary>
        /// Total of every rarity entry's ratio, duplicates included.
        /// </summary>
        public float ThemeRarityRatioSum => _themeRarityFields.Sum(x => x._ratio);
        #endregion

        #region SerializationCallback

        /// <summary>
        /// Migrating before serialization makes any legacy themes get written out in the new list.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            MigrateLegacyThemeFields();
        }

        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            CacheThemeFieldsLookupTable();
        }

        /// <summary>
        /// Copies legacy themes into _newThemeFields unless their GUID is already in the lookup,
        /// then clears the legacy dictionary. Copied themes are not added to the lookup, so two
        /// legacy entries with the same GUID are both copied; the later indexing then keeps the
        /// first.
        /// </summary>
        private void MigrateLegacyThemeFields()
        {
            if (_themeFields.Count > 0)
            {
                List<GridBuildingThemeInfo> legacyThemeFields = _themeFields.Values.ToList();
                
                // Takes entries from the front, so they are appended in the dictionary's value
                // order.
                while (legacyThemeFields.Count > 0)
                {
                    var preset = legacyThemeFields[0];
                    legacyThemeFields.RemoveAt(0);
                    
                    if (_themeFieldsLookupTable.ContainsKey(preset.GUID))
                    {
                        continue;
                    }
                    
                    _newThemeFields.Add(preset);
                }
            }
            
            _themeFields.Clear();
        }

        /// <summary>
        /// Reuses the existing dictionary and clears it before indexing, so repeated calls never
        /// keep stale GUIDs.
        /// </summary>
        private void CacheThemeFieldsLookupTable()
        {
            if (_themeFieldsLookupTable == null)
            {
                _themeFieldsLookupTable = new Dictionary<string, GridBuildingThemeInfo>();
            }

            _themeFieldsLookupTable.Clear();

            // Migrates only when the list is empty. At this point the lookup has just been
            // cleared, so every legacy theme is copied.
            if (_newThemeFields.Count == 0)
            {
                MigrateLegacyThemeFields();
            }

            foreach (var preset in _newThemeFields)
            {
                if (_themeFieldsLookupTable.ContainsKey(preset.GUID))
                {
                    continue;
                }

                _themeFieldsLookupTable[preset.GUID] = preset;
            }
        }
        #endregion

        #region Base Prop Money
        [field: SerializeField] public CurrencyAmount BasePropMoneyValue { get; private set; }
        [field: SerializeField] public CurrencyAmount BasePropWitchMoneyValue { get; private set; }

        /// <summary>
        /// The Currency is turned into an alias by CurrencyInfoTableAsset, so a null currency is
        /// priced as Money.
        /// </summary>
        public CurrencyAmount GetBasePropValue(Currency currency)
        {
            var currencyAlias = GetTable<CurrencyInfoTableAsset>().GetCurrencyAlias(currency);
            
            return GetBasePropValue(currencyAlias);
        }

        /// <summary>
        /// Money and Ritoring share the money base price, and WitchMoney has its own. Any other
        /// alias logs an error and still returns the money price.
        /// </summary>
        public CurrencyAmount GetBasePropValue(CurrencyAlias currencyAlias)
        {
            switch (currencyAlias)
            {
                case CurrencyAlias.Money:
                case CurrencyAlias.Ritoring:
                    return BasePropMoneyValue;
                case CurrencyAlias.WitchMoney:
                    return BasePropWitchMoneyValue;
            }
            
            Debug.LogError($"[{nameof(GridBuildingInfoTableAsset)}] '{currencyAlias}'와 일치하는 " +
                           $"가구 기준 가격이 없어 {nameof(BasePropMoneyValue)} 값을 반환합니다.");
            return BasePropMoneyValue;
        }
        #endregion
    }
}
