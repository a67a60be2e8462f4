/*
 * Read-only payload handed to the recipe dialog: who asked, which crafter to use, the upgrade
 * level, the craft-quantity cap, and the event name the machine listens on for the chosen recipe.
 */
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.UI.Core.UVMP;

namespace TalviNex.Manufacture
{
    public class ManufactureData : IUIData
    {
        public readonly string RequesterID;
        public readonly ManufactureCrafter Crafter;
        public readonly int UpgradeLevel;
        public readonly int MaxCraftingQuantity;
        public readonly string RecipeSelectEventName;

        /// <summary>
        /// selectedEventName is stored as RecipeSelectEventName.
        /// </summary>
        public ManufactureData(string requesterID, ManufactureCrafter crafter, int upgradeLevel, int maxCraftingQuantity, string selectedEventName)
        {
            RequesterID = requesterID;
            Crafter = crafter;
            UpgradeLevel = upgradeLevel;
            MaxCraftingQuantity = maxCraftingQuantity;
            RecipeSelectEventName = selectedEventName;
        }
    }
}
