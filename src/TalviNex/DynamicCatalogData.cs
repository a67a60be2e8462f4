/*
 * Wraps a caller-supplied list of catalog items as ICatalogData, matching entries by item
 * definition. Contains and GetOrder both compare definitions, and GetOrder returns the list index
 * of the first match, or -1 when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex
{
    public class DynamicCatalogData : ICatalogData
    {
        List<CatalogItem> _items;

        public DynamicCatalogData(List<CatalogItem> items)
        {
            this._items = items;
        }

        bool ICatalogData.Contains(ItemDefinition definition)
        {
            return _items.Any(x => x.ItemAmount.Item.ItemDefinition == definition);
        }

        IEnumerable<CatalogItem> ICatalogData.GetCatalogItems()
        {
            return _items;
        }

        int ICatalogData.GetOrder(Item item)
        {
            return _items.FindIndex(x =>
            {
                return x.ItemAmount.Item.ItemDefinition == item.ItemDefinition;
            });
        }
    }
}
