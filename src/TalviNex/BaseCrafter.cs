using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Crafting;

namespace TalviNex
{
    /// <summary>
    /// A crafter that takes the ingredients from one inventory and gives the result to another, and tells
    /// beforehand whether the result still fits in the slots of an inventory once the ingredients are gone.
    /// </summary>
    public class BaseCrafter : Crafter
    {
        public CraftingResult Craft(Inventory inventory, Inventory resultInventory, CraftingRecipe recipe, int quantity = 1)
        {
            return m_Processor.Craft(recipe, inventory, resultInventory, quantity);
        }

        /// <summary>
        /// Whether crafting <paramref name="quantity"/> times leaves room for the outputs in the inventory's main
        /// collection, counting the ingredients the craft removes. A collection without fixed slots always has room.
        /// </summary>
        public bool IsInventorySlotEnough(Inventory inventory, CraftingRecipe recipe, int quantity = 1)
        {
            if (!inventory || !recipe)
                return false;

            if (!(inventory.MainItemCollection is FixedSizeItemCollection itemCollection))
                return true;

            var removeItems = new List<ItemInfo>();
            var ingredients = recipe.Ingredients?.ItemDefinitionAmounts;
            if (ingredients != null)
                foreach (var ingredient in ingredients)
                    removeItems.Add(new ItemInfo(ingredient.ItemDefinition, ingredient.Amount * quantity));

            var addItems = new List<ItemInfo>();
            var outputs = recipe.DefaultOutput?.ItemAmounts;
            if (outputs != null)
                foreach (var output in outputs)
                    addItems.Add(new ItemInfo(output.Item, output.Amount * quantity));

            return InventoryUtility.PredictAddItem(itemCollection, removeItems.ToArray(), addItems.ToArray());
        }
    }
}
