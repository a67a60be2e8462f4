/*
 * Chooses which storage box tooltip actions appear for an item. Both insert actions always appear,
 * and the quantity insert is added only for stacks above one, so an amount of 1 gives two entries
 * and an amount of 3 gives three.
 */
using Opsive.UltimateInventorySystem.Core.DataStructures;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(InventoryTooltipMenu))]
    public class ItemStorageMenuTooltipFilter : MonoBehaviour, ITooltipMenuItemFilter
    {
        public InventoryTooltipMenuItems.TooltipItems GetVisibleMenuItems(ItemInfo itemInfo)
        {
            InventoryTooltipMenuItems.TooltipItems items = InventoryTooltipMenuItems.TooltipItems.None;
            items |= InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsert;
            items |= InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertSingle;
            // A stack of one needs no quantity picker.
            if (itemInfo.Amount > 1)
            {
                items |= InventoryTooltipMenuItems.TooltipItems.ItemStorageBoxInsertMore;
            }

            return items;
        }
    }
}
