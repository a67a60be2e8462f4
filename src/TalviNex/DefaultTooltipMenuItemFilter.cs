/*
 * Fallback filter that logs a warning on every call and makes every tooltip menu item visible.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    public class DefaultTooltipMenuItemFilter : ITooltipMenuItemFilter
    {
        public InventoryTooltipMenuItems.TooltipItems GetVisibleMenuItems(ItemInfo itemInfo)
        {
            Debug.LogWarning("[인벤토리] 툴팁 필터를 제대로 적용해 주세요.");
            return InventoryTooltipMenuItems.TooltipItems.Everything;
        }
    }
}
