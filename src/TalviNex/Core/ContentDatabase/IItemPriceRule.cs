/*
 * A pricing rule that matches an item for purchase or sale and computes its price from a sale
 * multiplier.
 */
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.Core.ContentDatabase
{
    public interface IItemPriceRule
    {
        bool IsMatch(ItemDefinition item, bool isPurchasePrice);
        float GetPrice(ItemDefinition item, bool isPurchasePrice, float saleMultiplier);
    }
}
