/*
 * Prices building items sold at the fishing spot by their intrinsic value, after checking that the
 * item has a PropID attribute the prop database knows.
 */
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.GridBuildingSystem;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Serialization;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 낚시터에서 판매하는 건축물 규칙입니다.
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex", null, null)]
    public class GridBuildingPriceRule : IItemPriceRule
    {
        [SerializeField]
        [FormerlySerializedAs("_itemCategory")]
        private ItemCategory _filteredCategory;

        bool IItemPriceRule.IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            return _filteredCategory.InherentlyContains(item);
        }

        float IItemPriceRule.GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            // Each failed check logs an error and prices the item at 0 instead of throwing.
            if (item == null)
            {
                Debug.LogError("[GridBuildingPriceRule] 아이템이 비어있습니다.");
                return 0f;
            }

            if (!item.TryGetAttributeValue("PropID", out string propID))
            {
                Debug.LogError($"[GridBuildingPriceRule] {item.name}의 아이템 속성에서 PropID를 찾을 수 없습니다.");
                return 0f;
            }

            if (!PropDatabase.TryGet(propID, out IGridBuildingAsset asset))
            {
                Debug.LogError($"[GridBuildingPriceRule] PropDatabase에서 {item.name}를 찾을 수 없습니다.");
                return 0f;
            }

            // Example: intrinsic value 500 sold at multiplier 0.4 gives 500 * 0.4 / 5 = 40; buying
            // the same item gives 500 / 5 = 100.
            float price = (float)InventoryPredefinedRule.Default.GetItemIntrinsicValue(item);

            if (!isPurchasePrice)
            {
                price *= saleMultiplier;
            }

            return price / 5f;
        }
    }
}
