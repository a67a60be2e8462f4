/*
 * Base for catalog views that read from the MerchantItemCatalog given to Initialize; subclasses
 * supply the slot count and slots, and MultipleCatalogHolder is null until Initialize runs.
 */
using System.Collections.Generic;

namespace TalviNex
{
    public abstract class MerchantItemCatalogView : ICatalogView
    {
        public void Initialize(MerchantItemCatalog multipleCatalogHolder)
        {
            MultipleCatalogHolder = multipleCatalogHolder;
        }

        protected MerchantItemCatalog MultipleCatalogHolder { get; private set; }

        public abstract int SlotCount { get;}
        public abstract IEnumerable<ItemCatalogSlot> CatalogSlots { get;}
    }
}
