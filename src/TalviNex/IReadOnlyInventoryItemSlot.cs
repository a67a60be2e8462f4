/*
 * Read-only view of one inventory slot and its optional item data.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    public interface IReadOnlyInventoryItemSlot
    {
        bool IsEmpty();
        ItemInfo? GetSlotDataDirectly();
    }
}
