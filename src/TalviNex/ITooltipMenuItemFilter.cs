/*
 * Decides which tooltip menu flags should be visible for a given item.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;

namespace TalviNex
{
    public interface ITooltipMenuItemFilter
    {
        InventoryTooltipMenuItems.TooltipItems GetVisibleMenuItems(ItemInfo itemInfo);
    }
}
