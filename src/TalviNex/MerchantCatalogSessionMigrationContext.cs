/*
 * Wraps a session so its saved stock can be edited. RemoveItem replaces the item array with one
 * that lacks every entry with the matching definition ID, and Dispose does nothing.
 */
using System;
using System.Linq;

namespace TalviNex
{
    public class MerchantCatalogSessionMigrationContext : IDisposable
    {
        public MerchantCatalogSession Target { get; private set; }

        public MerchantCatalogSessionMigrationContext(MerchantCatalogSession target)
        {
            this.Target = target;
        }

        public void RemoveItem(uint itemID)
        {
            Target._itemList = Target._itemList.Where(x => x._itemDefinitionID != itemID).ToArray();
        }

        public void Dispose()
        {
        }
    }
}
