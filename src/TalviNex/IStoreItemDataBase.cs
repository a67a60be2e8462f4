/*
 * Defines MerchandisePattern, which picks between items the user can buy and items the user can
 * sell, and a store database whose slot, listing, sale, price and stock queries all take that
 * pattern, so one source can answer for both directions of trade.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Commerce;

namespace TalviNex
{
    public enum MerchandisePattern
    {
        UserCanPurchase,
        UserCanSell
    }
    
    public interface IStoreItemDataBase
    {
        public int GetCatalogSlotCount(MerchandisePattern pattern);
        public IEnumerable<ItemCatalogSlot> GetCatalogSlots(MerchandisePattern pattern);
        bool IsListed(MerchandisePattern pattern, Item item);
        bool ForSale(MerchandisePattern pattern, Item item);
        Price GetPrice(MerchandisePattern pattern, Item item);
        int GetStock(MerchandisePattern pattern, ItemLocation itemLocation);
    }
}
