/*
 * Declares a registry that exposes its listed item infos, checks whether an item is listed, and
 * validates an item location.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace TalviNex
{
    public interface ICatalogItemRegistry
    {
        IEnumerable<ItemInfo> ItemInfos { get; }
        bool IsListed(Item item);
        bool VerifyItemLocation(ItemLocation location);
    }
}
