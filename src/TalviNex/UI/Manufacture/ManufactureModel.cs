/*
 * Wraps a crafter and two inventory pointers so the UI can check, run and list recipes, with
 * ingredients taken from one inventory and output placed in another. The crafter must be set
 * through SetCrafter before any recipe call, since every one of them goes through it.
 */
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Crafting;

namespace TalviNex.UI.Manufacture
{
    public class ManufactureModel
    {
        private Crafter _crafter;
        private InventoryPointer _ingredientInventory;
        private InventoryPointer _outputInventory;

        public ManufactureModel(InventoryPointer ingredientInventory, InventoryPointer outputInventory)
        {
            _ingredientInventory = ingredientInventory;
            _outputInventory = outputInventory;
        }

        public virtual bool CanCraft(CraftingRecipe recipe, int quantity = 1)
        {
            return _crafter.Processor.CanCraft(
                recipe,
                _ingredientInventory.Inventory,
                _outputInventory.Inventory,
                quantity
            );
        }
        
        public CraftingResult Craft(CraftingRecipe recipe, int quantity = 1)
        {
            return _crafter.Processor.Craft(
                recipe, 
                _ingredientInventory.Inventory, 
                _outputInventory.Inventory, 
                quantity
            );
        }

        public virtual ListSlice<CraftingRecipe> GetRecipes()
        {
            return _crafter.GetRecipes();
        }

        /// <summary>
        /// Counts only the recipe's first ingredient, matched by its definition's default item, in
        /// the ingredient collection, so the recipe needs at least one ingredient.
        /// </summary>
        public int GetPossessedMainIngredientCount(CraftingRecipe recipe)
        {
            return _ingredientInventory.GetItemCollection().GetItemAmount(recipe.Ingredients.ItemDefinitionAmounts.Array[0].ItemDefinition.DefaultItem, true);
        }
        
        public void SetCrafter(Crafter crafter)
        {
            _crafter = crafter;
        }
    }
}
