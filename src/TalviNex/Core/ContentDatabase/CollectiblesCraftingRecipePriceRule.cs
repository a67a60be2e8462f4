/*
 * Prices crafting recipe items whose category falls under the recipe category of the collectibles
 * crafting table: intrinsic value, times the sale multiplier when selling, divided by 5; e.g.
 * value 50 sold at multiplier 2 gives 20.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 지니 상점의 수집품 조합 레시피 가격 규칙입니다.
    /// </summary>
    [System.Serializable]
    public class CollectiblesCraftingRecipePriceRule : IItemPriceRule
    {
        public bool IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            return ContentDatabaseHandler.GetTable<CollectiblesCraftingCommonDataTableAsset>().RecipeItemCategory.InherentlyContains(item.Category);
        }

        public float GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            float price = InventoryPredefinedRule.Default.GetItemIntrinsicValue(item);
            
            if (!isPurchasePrice)
            {
                price *= saleMultiplier;
            }

            return price / 5f;
        }
    }
}
