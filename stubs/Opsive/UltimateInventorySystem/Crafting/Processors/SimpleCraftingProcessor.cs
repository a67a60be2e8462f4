// Stand-in for Opsive.UltimateInventorySystem.Crafting.Processors.SimpleCraftingProcessor (Opsive UIS): removes the ingredients and adds the outputs.
using System;
using System.Collections.Generic;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

namespace Opsive.UltimateInventorySystem.Crafting.Processors
{
    /// <summary>
    /// Matches ingredients by definition (children included), then by category, then by
    /// stackable-equivalent item, each scaled by quantity. Matches are taken greedily from every
    /// collection's stacks, and the running selection records what each stack has already given so
    /// no stack is counted twice. Crafting selects again, removes each picked share and fails if
    /// any removal comes up short, then creates the output items in the result inventory.
    /// </summary>
    [Serializable]
    public class SimpleCraftingProcessor : CraftingProcessor
    {
        protected override bool CanCraftInternal(CraftingRecipe recipe, IInventory inventory, int quantity)
            => SelectIngredients(recipe, inventory, quantity) != null;

        protected virtual List<ItemInfo> SelectIngredients(CraftingRecipe recipe, IInventory inventory, int quantity)
        {
            var selected = new List<ItemInfo>();
            var ingredients = recipe.Ingredients;
            if (ingredients == null) return selected;
            foreach (var a in ingredients.ItemDefinitionAmounts) {
                if (a.ItemDefinition is null) continue;
                var need = a.Amount * quantity;
                if (!TakeMatching(inventory, s => s.Item.ItemDefinition == a.ItemDefinition || a.ItemDefinition.InherentlyContains(s.Item.ItemDefinition), need, selected)) return null;
            }
            foreach (var a in ingredients.ItemCategoryAmounts) {
                if (a.ItemCategory is null) continue;
                if (!TakeMatching(inventory, s => a.ItemCategory.InherentlyContains(s.Item), a.Amount * quantity, selected)) return null;
            }
            foreach (var a in ingredients.ItemAmounts) {
                if (a.Item == null) continue;
                if (!TakeMatching(inventory, s => Item.AreStackableEquivalent(s.Item, a.Item), a.Amount * quantity, selected)) return null;
            }
            return selected;
        }

        private static bool TakeMatching(IInventory inventory, Func<ItemStack, bool> match, int need, List<ItemInfo> selected)
        {
            foreach (var collection in inventory.ItemCollectionsReadOnly) {
                if (collection == null) continue;
                foreach (var s in collection.GetAllItemStacks()) {
                    if (need <= 0) return true;
                    if (s.Item == null || s.Amount <= 0 || !match(s)) continue;
                    var already = 0;
                    foreach (var info in selected) if (info.ItemStack == s) already += info.Amount;
                    var take = Math.Min(need, s.Amount - already);
                    if (take <= 0) continue;
                    selected.Add(new ItemInfo(s.Item, take, collection, s));
                    need -= take;
                }
            }
            return need <= 0;
        }

        protected override CraftingResult CraftInternal(CraftingRecipe recipe, IInventory inventory, IInventory resultInventory, int quantity)
        {
            var selected = SelectIngredients(recipe, inventory, quantity);
            if (selected == null || !RemoveIngredients(inventory, new ListSlice<ItemInfo>(selected))) return new CraftingResult(null, false);
            return new CraftingResult(CreateCraftingOutput(recipe, inventory, resultInventory, quantity), true);
        }

        protected virtual bool RemoveIngredients(IInventory inventory, ListSlice<ItemInfo> selectedIngredients)
        {
            for (int i = 0; i < selectedIngredients.Count; i++) {
                var info = selectedIngredients[i];
                var collection = info.ItemCollection ?? inventory.MainItemCollection;
                if (collection.RemoveItem(info).Amount != info.Amount) return false;
            }
            return true;
        }

        protected virtual CraftingOutput CreateCraftingOutput(CraftingRecipe recipe, IInventory inventory, IInventory resultInventory, int quantity)
        {
            var outputs = new ItemAmount[recipe.DefaultOutput.ItemAmounts.Count];
            for (int i = 0; i < outputs.Length; i++) {
                var original = recipe.DefaultOutput.ItemAmounts[i];
                outputs[i] = new ItemAmount(InventorySystemManager.CreateItem(original.Item), original.Amount * quantity);
                resultInventory?.AddItem(new ItemInfo(outputs[i]));
            }
            return new CraftingOutput(new ItemAmounts(outputs));
        }
    }
}
