// Stand-in for Opsive.UltimateInventorySystem.Crafting.CraftingProcessor (Opsive UIS): checks and runs crafts of a recipe against an inventory.
using System;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace Opsive.UltimateInventorySystem.Crafting
{
    /// <summary>
    /// Craft reruns CanCraft, which rejects null arguments and quantities below 1; a null result
    /// inventory falls back to the source inventory.
    /// </summary>
    [Serializable]
    public abstract class CraftingProcessor
    {
        public bool CanCraft(CraftingRecipe recipe, IInventory inventory, int quantity = 1)
            => recipe != null && inventory != null && quantity > 0 && CanCraftInternal(recipe, inventory, quantity);

        public bool CanCraft(CraftingRecipe recipe, IInventory inventory, IInventory resultInventory, int quantity) => CanCraft(recipe, inventory, quantity);

        public CraftingResult Craft(CraftingRecipe recipe, IInventory inventory, int quantity = 1) => Craft(recipe, inventory, inventory, quantity);

        public CraftingResult Craft(CraftingRecipe recipe, IInventory inventory, IInventory resultInventory, int quantity = 1)
        {
            if (!CanCraft(recipe, inventory, quantity)) return new CraftingResult(null, false);
            return CraftInternal(recipe, inventory, resultInventory ?? inventory, quantity);
        }

        protected abstract bool CanCraftInternal(CraftingRecipe recipe, IInventory inventory, int quantity);
        protected abstract CraftingResult CraftInternal(CraftingRecipe recipe, IInventory inventory, IInventory resultInventory, int quantity);
    }
}
