/*
 * Declares a store catalog that pairs a slot view and a currency with per-item queries for sale
 * status, listing, price and stock at a location, plus adding and clearing item filters passed as
 * Func<Item, bool>.
 */
using System;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;

namespace TalviNex
{
    public interface IStoreCatalog
    {
        ICatalogView CatalogView { get; }
        CurrencyAlias CurrencyType { get; }
        
        bool ForSale(Item item);
        bool IsListed(Item item);
        Price GetPrice(Item item);
        int GetStock(ItemLocation itemLocation);

        void AddConstraint(Func<Item, bool> constraint);
        void ClearConstraint();
    }
}
