/*
 * Adapts the manufacture model to an incubator by hiding recipes whose names contain "#Important"
 * and by deciding craftability from a machine spec. SetMachineSpec must run before CanCraft, which
 * reads the stored spec.
 */
using TalviNex.Manufacture;
using Opsive.UltimateInventorySystem.Crafting;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Utility;
using System;
using Opsive.UltimateInventorySystem.Core;

namespace TalviNex.UI.Manufacture
{
    public class IncubatorModel : ManufactureModel
    {
        IncubatorSpec _machineSpec;

        public IncubatorModel(InventoryPointer ingredientInventory, InventoryPointer outputInventory) : base(ingredientInventory, outputInventory)
        {
        }

        public void SetMachineSpec(IncubatorSpec machineSpec)
        {
            _machineSpec = machineSpec;
        }

        public override ListSlice<CraftingRecipe> GetRecipes()
        {
            // The slice is streamed through ToEnumerable so LINQ can filter it, then gathered into
            // a new list.
            return ToEnumerable(base.GetRecipes()).Where(recipe => !recipe.name.Contains("#Important")).ToList();
        }

        public override bool CanCraft(CraftingRecipe recipe, int quantity = 1)
        {
            var ingredient = ManufactureCrafter.GetIngredientFromRecipe(recipe);
            // Compares the player's count of the recipe's ingredient with the amount the spec
            // requires.
            return InventoryUtility.GetItemCount(InventoryUtility.PlayerInventory, ingredient, null) >= _machineSpec.CalculateFinalRequiredMaterialCount(recipe);
        }

        internal static IEnumerable<CraftingRecipe> ToEnumerable(ListSlice<CraftingRecipe> source)
        {
            // Yields elements by index in order; an empty slice yields nothing.
            for (int i = 0; i < source.Count; i++)
            {
                yield return source[i];
            }
        }
    }
}
