/*
 * Declares a read-only view over catalog slots that gives their count and lets callers enumerate
 * them.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;

namespace TalviNex
{
    public interface ICatalogView
    {
        int SlotCount { get; }
        IEnumerable<ItemCatalogSlot> CatalogSlots { get; }
    }
}
