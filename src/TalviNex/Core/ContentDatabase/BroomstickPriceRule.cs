/*
 * Prices broomstick rental items in the filtered category: a positive price from the item price
 * table is used first, otherwise the broomstick data table evaluates the price.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 지니 가게의 빗자루 대여소 가격 규칙입니다.
    /// </summary>
    [System.Serializable]
    public class BroomstickPriceRule : IItemPriceRule
    {
        [SerializeField]
        private ItemCategory _filteredCategory;

        bool IItemPriceRule.IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            if (!_filteredCategory.InherentlyContains(item))
            {
                return false;
            }

            // An item with a price table entry matches only if its price for this direction
            // (purchase or sale) is positive; an item with no entry still matches and is later
            // priced through the broomstick table.
            if (ContentDatabaseHandler.GetTable<ItemPriceTableAsset>().TryGetItemBasePrice(item, out int brewingBasePrice, out int itemSalePrice))
            {
                if (isPurchasePrice)
                {
                    return brewingBasePrice > 0;
                }

                return itemSalePrice > 0;
            }

            return true;
        }

        float IItemPriceRule.GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            float price = (Core.ContentDatabase.ContentDatabaseHandler.GetTable<ItemPriceTableAsset>().GetItemPrice(item, isPurchasePrice, saleMultiplier));
            if (price > 0f)
            {
                return price;
            }

            price = ContentDatabaseHandler.GetTable<BroomstickDataTableAsset>().EvaluatePrice(item);
            
            // The sale multiplier is applied here only to the broomstick table price; the item
            // price table path receives it as an argument instead.
            if (!isPurchasePrice)
            {
                price *= saleMultiplier;
            }

            return price;
        }
    }
}
