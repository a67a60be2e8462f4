/*
 * Builds the visible tooltip flags for an item from category rules. Matching entries add flags,
 * matching exceptions remove them, and a true HideDescription attribute removes Information.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// Requiring the tooltip menu keeps this filter on the same object, where the menu's
    /// GetComponent lookup finds it.
    /// </summary>
    [RequireComponent(typeof(InventoryTooltipMenu))]
    public class TooltipMenuItemFilterWithItemCategory : MonoBehaviour, ITooltipMenuItemFilter
    {
        [SerializeField]
        private List<CategoryTooltipItemTypes> _categoryTooltipItemTypeSet = new List<CategoryTooltipItemTypes>();
        [SerializeField]
        private List<CategoryTooltipItemTypes> _exceptionTooltips = new List<CategoryTooltipItemTypes>();
        [System.Serializable]
        public struct CategoryTooltipItemTypes
        {
            public ItemCategory Category;
            public InventoryTooltipMenuItems.TooltipItems Tooltips;
        }
        public InventoryTooltipMenuItems.TooltipItems GetVisibleMenuItems(ItemInfo itemInfo)
        {
            InventoryTooltipMenuItems.TooltipItems menuItem = 0;

            foreach (var itemType in _categoryTooltipItemTypeSet)
            {
                // An entry with no category applies to every item. Example: {none: Cancel 8} and
                // {Food: Eat|Use 48} give 56 for a food item.
                if (itemType.Category == null || itemType.Category.InherentlyContains(itemInfo.Item.Category, true))
                {
                    menuItem |= itemType.Tooltips;
                }
            }

            foreach (var exception in _exceptionTooltips)
            {
                // Unlike the first list, exceptions with no category are skipped; a Food exception
                // of Use 32 turns 56 into 24.
                if (exception.Category != null && exception.Category.InherentlyContains(itemInfo.Item.Category, true))
                {
                    menuItem &= ~exception.Tooltips;
                }
            }

            // Information is removed only when the attribute is found and its value is true.
            if(itemInfo.Item.ItemDefinition.TryGetAttributeValue("HideDescription", out bool hideDescription, true) 
                && hideDescription)
            {
                menuItem &= ~InventoryTooltipMenuItems.TooltipItems.Information;   
            }

            return menuItem;
        }
    }

}
