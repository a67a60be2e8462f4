/*
 * Describes what each NPC merchant buys and sells, and stores those descriptions in a table keyed
 * by merchant string. MerchantInfo holds the merchant's currency, whether any category may be
 * sold, and the allowed grid building subcategories. Two obsolete counts read global integer
 * variables by ID. The table exposes its keys and values for database-wide unique-key queries, and
 * resolves a single merchant through TryGetInfo.
 */
using System;
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.ItemActionSystem;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using CreateAssetMenuAttribute = UnityEngine.CreateAssetMenuAttribute;

namespace TalviNex.Core.ContentDatabase
{
    [Serializable]
    public class MerchantInfo
    {
        [field: SerializeField]
        public Currency Currency { get; private set; }

        [field: SerializeField]
        public bool CanAnyCategorySell { get; private set; } = false;
        /// <summary>
        /// Each entry is chosen through the subcategory selector, so it holds a subcategory
        /// identifier string.
        /// </summary>
        [field: SerializeField, GridBuildingSubCategorySelector()]
        public string[] SellableGridBuildingAssetCategories { get; private set; } = null;

        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int)]
        [Tooltip("이것 대신 RandomGridBuildingThemeCatalogDefinition 컴포넌트의 기능을 사용하세요.")]
        [Obsolete("이것 대신 RandomGridBuildingThemeCatalogDefinition 컴포넌트의 기능을 사용하세요.")]
        [NaughtyAttributes.Label("[사용 안 함] 테마 선택 개수")]
        private int _selectableGridBuildingThemeCountVariableID = 0;
        [Obsolete("이것 대신 RandomGridBuildingThemeCatalogDefinition 컴포넌트의 기능을 사용하세요.")]
        public int SelectableGridBuildingThemeCount
        {
            get
            {
                // An ID of zero or below means no variable is assigned, so -1 is returned. For
                // example, ID 0 returns -1, and a positive ID returns that global variable's
                // current int value.
                if (_selectableGridBuildingThemeCountVariableID <= 0)
                {
                    return -1;
                }

                return GlobalVariable.Get<int>(_selectableGridBuildingThemeCountVariableID);
            }
        }
        [SerializeField, GlobalVariableSelector(GlobalVariableData.Type.Int)]
        [Tooltip("이것 대신 RandomGridBuildingThemeCatalogDefinition 컴포넌트의 기능을 사용하세요.")]
        [Obsolete("이것 대신 RandomGridBuildingThemeCatalogDefinition 컴포넌트의 기능을 사용하세요.")]
        [NaughtyAttributes.Label("[사용 안 함] 아이템 선택 개수")]
        private int _maxSellableGridBuildingAssetCountVariableID = 0;
        [Obsolete("이것 대신 RandomGridBuildingThemeCatalogDefinition 컴포넌트의 기능을 사용하세요.")]
        public int MaxSellableGridBuildingAssetCount
        {
            get
            {
                // Follows the same rule as SelectableGridBuildingThemeCount: a non-positive ID
                // returns -1, otherwise the global variable's int value is read.
                if (_maxSellableGridBuildingAssetCountVariableID <= 0)
                {
                    return -1;
                }

                return GlobalVariable.Get<int>(_maxSellableGridBuildingAssetCountVariableID);
            }
        }
    }

    [CreateAssetMenu(menuName = "TalviNex/Merchant/NPCMerchantTableAsset", order = 0)]
    public class NPCMerchantTableAsset : ContentTableBase,
        IUniqueKeyTable<MerchantInfo>, IUniqueKeyTable<string, MerchantInfo>
    {
        #region SerializedFields

        [SerializeField]
        private SerializableDictionary<string, MerchantInfo> _fields;

        #endregion

        /// <summary>
        /// Read by ContentDatabaseAsset.QueryUniqueKeyTable, which zips Keys with Values by
        /// position.
        /// </summary>
        public IReadOnlyCollection<string> Keys => _fields.Keys;
        public IReadOnlyCollection<MerchantInfo> Values => _fields.Values;

        public bool TryGetInfo(string key, out MerchantInfo info)
        {
            // Null or empty keys return false without a dictionary lookup, and info is set to
            // null.
            if (string.IsNullOrEmpty(key))
            {
                info = null;
                return false;
            }

            return _fields.TryGetValue(key, out info);
        }
    }
}
