/*
 * Gives a sale price of 0 to items whose TEMP_Sellable attribute is present and false; purchases
 * and items without the attribute are never matched.
 */
using Opsive.UltimateInventorySystem.Core;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.Core.ContentDatabase
{
    /// <summary>
    /// 세이 상점의 임시 마녀 공방 도구 판매 가격을 정의합니다.
    /// </summary>
    [System.Serializable]
    [MovedFrom(true, "TalviNex", null, null)]
    public class TemporaryWitchCraftingToolSalePriceRule : IItemPriceRule
    {
        private const string SELLABLE_ATTRIBUTE_NAME = "TEMP_Sellable";

        bool IItemPriceRule.IsMatch(ItemDefinition item, bool isPurchasePrice)
        {
            if (isPurchasePrice)
            {
                return false;
            }

            bool result;
            return item.TryGetAttributeValue(SELLABLE_ATTRIBUTE_NAME, out result) && result is false;
        }

        /// <summary>
        /// Matched items sell for 0 whatever the sale multiplier is.
        /// </summary>
        float IItemPriceRule.GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier)
        {
            return 0;
        }
    }
}
