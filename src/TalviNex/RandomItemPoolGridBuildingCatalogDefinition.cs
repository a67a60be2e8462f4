/*
 * Builds a merchant's catalog session from a fixed pool of item definitions, weighting each item
 * by the rarity of its grid building theme. CreateSession first counts, per rarity, the pool items
 * that are props the merchant may sell. It then sums the table ratios of the rarities found. A
 * weight function divides an item's rarity ratio by that sum and by its rarity's count, so the
 * items of one rarity share that rarity's ratio equally. It hands that function and the counts to
 * CreateItems.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [System.Obsolete(
        "이 컴포넌트는 사용하지 않습니다, 대신 " + nameof(RandomGridBuildingThemeCatalogDefinition) + "을 사용하세요.")]
    public class RandomItemPoolGridBuildingCatalogDefinition : DynamicCatalogDefinition
    {
        [SerializeField] private ItemDefinition[] _itemPool;

        [SerializeField]
        [Label("레어도 '없음' 을 일반으로 취급할지 여부")]
        private bool _notAvailableRarityToCommonRarity;
        
        /// <summary>
        /// Filled lazily from _itemPool, so duplicate pool entries collapse to one.
        /// </summary>
        private HashSet<ItemDefinition> _itemPoolHashSet;

        /// <summary>
        /// Builds the set only on the first call; later changes to _itemPool are not picked up.
        /// </summary>
        private void EnsureItemPoolHashSet()
        {
            if (_itemPoolHashSet is null)
            {
                _itemPoolHashSet = new HashSet<ItemDefinition>();
                foreach (var item in _itemPool)
                {
                    _itemPoolHashSet.Add(item);
                }
            }
        }
        
        /// <summary>
        /// Same category ID that RandomGridBuildingThemeCatalogDefinition uses for props.
        /// </summary>
        private const uint PROP_ITEM_CATEGORY_ID = 3370104515u; 
        
        protected override bool CreateSession(out List<CatalogItem> items, out ICatalogData catalogData)
        {
            // 그리드 건축물에 대한 정보가 담긴 테이블 에셋 가져오기
            var table = ContentDatabaseHandler.GetTable<GridBuildingInfoTableAsset>();

            // 대표 설치물 아이템 분류 가져오기
            var propItemCategory = Opsive.UltimateInventorySystem.Core.InventorySystemManager.GetItemCategory(PROP_ITEM_CATEGORY_ID);

            // 상인 정보를 테이블에서 가져오기
            var merchantInfo = ContentDatabaseHandler.QueryUniqueKeyTable<MerchantInfo>(kvp => kvp.Item1 == _npcID)
                .FirstOrDefault();
            
            // 그리드 건축물 테마 확률
            float sum = 0;
            
            // 모든 동네 대표 설치물을 순회하면서 주제 테마에 대한 확률 계산
            var rarityFrequencyDict = _itemPool
                // 대표 설치물 분류인가?
                .Where(itemdefinition => propItemCategory.InherentlyContains(itemdefinition.Category, true)).Where(itemdefinition =>
                {
                    // Looks the PropID attribute up with inheritance enabled, so a value set on a
                    // parent definition also counts.
                    if (itemdefinition.TryGetAttributeValue("PropID", out string propID, true))
                    {
                        if (PropDatabase.TryGet(propID, out var asset))
                        {
                            var subPartCategory = asset.SubCategoryGUID;
                            // CanAnyCategorySell lets every sub category through, whatever the
                            // sellable list holds.
                            return merchantInfo.CanAnyCategorySell || merchantInfo.SellableGridBuildingAssetCategories.Contains(subPartCategory);
                        }
                    }

                    // Items without a PropID or a PropDatabase entry are dropped and never enter
                    // the rarity counts.
                    return false;
                })
                .GroupBy(itemDefinition =>
                {
                    var themeInfo = table.GetThemeInfo(RandomGridBuildingCatalogUtility.GetGridBuildingAsset(itemDefinition)?.ThemeGuid);
                    if (themeInfo is null) return GridBuildingThemeRarity.NotAvailable;

                    return ToAvailableRarity(themeInfo.Rarity);
                })
                .Select(x => (x.Key, x.Count()))
                .ToDictionary(x => x.Key, x => x.Item2);

            // Only rarities that actually appear in the filtered pool add to the sum; a rarity
            // with no table ratio adds nothing.
            foreach (var rarity in rarityFrequencyDict.Keys)
            {
                if (table.TryGetThemeRarityRatio(rarity, out var rarityRatio))
                    sum += rarityRatio;
            }

            // Shared by the grouping and the weight function, so the rarity keys computed for the
            // weights match the dictionary keys.
            GridBuildingThemeRarity ToAvailableRarity(GridBuildingThemeRarity rarity)
            {
                if (_notAvailableRarityToCommonRarity && rarity is GridBuildingThemeRarity.NotAvailable)
                    rarity = GridBuildingThemeRarity.Common;
                return rarity;
            }

            // With the flag set, a NotAvailable theme takes Common's ratio; if Common has no
            // ratio, the out value stays 0.
            float GetThemeRarityRatio(GridBuildingThemeInfo themeInfo)
            {
                if (_notAvailableRarityToCommonRarity && themeInfo.Rarity is GridBuildingThemeRarity.NotAvailable)
                {
                    table.TryGetThemeRarityRatio(GridBuildingThemeRarity.Common, out var ratio);
                    return ratio;
                }

                return themeInfo.RarityRatio;
            }

            return CreateItems(out items, out catalogData, itemDefinition =>
            {
                var gridBuildingAsset = RandomGridBuildingCatalogUtility.GetGridBuildingAsset(itemDefinition);
                // Items without a grid building asset or theme info get weight 0.
                if (gridBuildingAsset is null)
                {
                    return 0;
                }

                var themeInfo = table.GetThemeInfo(gridBuildingAsset.ThemeGuid);
                if (themeInfo is null)
                {
                    return 0;
                }

                var themeRarityRatio = GetThemeRarityRatio(themeInfo);
                var themeRarity = ToAvailableRarity(themeInfo.Rarity);
                // Example: Common ratio 3 with 6 items and Rare ratio 1 with 1 item give a sum of
                // 4. Each Common item weighs 3/4/6 = 0.125 and the Rare item 1/4/1 = 0.25, so
                // Common totals 0.75 and Rare 0.25.
                return themeRarityRatio / sum / rarityFrequencyDict[themeRarity];
            }, 1, propItemCategory, merchantInfo, table, sum, rarityFrequencyDict);
        }
    }
}
