/*
 * Crafter whose processor is replaced with a CustomCraftingProcessor in Start, plus static helpers
 * that read a recipe's first ingredient definition and first default output definition, returning
 * null when the recipe is missing.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Crafting;

namespace TalviNex.Manufacture
{
    public class ManufactureCrafter : BaseCrafter
    {
        public static ItemDefinition GetIngredientFromRecipe(CraftingRecipe recipe)
        {
            if (!recipe)
            {
                return null;
            }

            return recipe.Ingredients.ItemDefinitionAmounts[0].ItemDefinition;
        }

        public static ItemDefinition GetOutputFromRecipe(CraftingRecipe recipe)
        {
            if (!recipe)
            {
                return null;
            }

            return recipe.DefaultOutput.ItemAmounts[0].Item.ItemDefinition;
        }

        private void Start()
        {
            m_Processor = new CustomCraftingProcessor();
        }
    }
}
