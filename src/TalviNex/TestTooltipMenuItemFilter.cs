/*
 * Inspector-driven filter that returns the same configured flag set for every item, ignoring the
 * item entirely.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    public class TestTooltipMenuItemFilter : MonoBehaviour, ITooltipMenuItemFilter
    {
        [SerializeField]
        private InventoryTooltipMenuItems.TooltipItems _visibleMenuItems;

        public InventoryTooltipMenuItems.TooltipItems GetVisibleMenuItems(ItemInfo itemInfo) => _visibleMenuItems;
    }
}
