/*
 * Store-side lookup that routes every query to one of two catalogs chosen by MerchandisePattern:
 * the catalog of what the merchant sells, and the catalog of what it buys from the user.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Commerce;

namespace TalviNex
{
    public sealed class StoreItemDataBase : IStoreItemDataBase
    {
        /// <summary>
        /// Holds only the two entries added in the constructor, and the indexer throws
        /// KeyNotFoundException for any other pattern.
        /// </summary>
        private readonly Dictionary<MerchandisePattern, IStoreCatalog> _catalogs = new Dictionary<MerchandisePattern, IStoreCatalog>(2);
        
        public StoreItemDataBase(IStoreCatalog merchantSalesCatalog, IStoreCatalog merchantPurchaseCatalog)
        {
            // Items the user can purchase come from the merchant's sales catalog, and items the
            // user can sell are handled by the merchant's purchase catalog.
            _catalogs.Add(MerchandisePattern.UserCanPurchase, merchantSalesCatalog);
            _catalogs.Add(MerchandisePattern.UserCanSell, merchantPurchaseCatalog);
        }

        public int GetCatalogSlotCount(MerchandisePattern pattern) => _catalogs[pattern].CatalogView.SlotCount;
        
        public IEnumerable<ItemCatalogSlot> GetCatalogSlots(MerchandisePattern pattern) => _catalogs[pattern].CatalogView.CatalogSlots;
        
        public bool ForSale(MerchandisePattern pattern, Item item) => _catalogs[pattern].ForSale(item);
        
        public bool IsListed(MerchandisePattern pattern, Item item) => _catalogs[pattern].IsListed(item);
        
        public Price GetPrice(MerchandisePattern pattern, Item item) => _catalogs[pattern].GetPrice(item);
        
        public int GetStock(MerchandisePattern pattern, ItemLocation itemLocation) => _catalogs[pattern].GetStock(itemLocation);
    }
}
