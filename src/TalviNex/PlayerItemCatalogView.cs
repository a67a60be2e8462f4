/*
 * Base for catalog views over the PlayerItemCatalog given to Initialize; subclasses supply the
 * slot count and slots, and Catalog is null until Initialize runs.
 */
using System.Collections.Generic;

namespace TalviNex
{
    public abstract class PlayerItemCatalogView : ICatalogView
    {
        public void Initialize(PlayerItemCatalog catalog)
        {
            Catalog = catalog;
        }

        protected PlayerItemCatalog Catalog { get; private set; }

        public abstract int SlotCount { get; }
        public abstract IEnumerable<ItemCatalogSlot> CatalogSlots { get; }
    }
}
