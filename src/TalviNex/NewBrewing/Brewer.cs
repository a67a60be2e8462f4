/*
 * Checks, performs and penalizes brewing against an Ultimate Inventory System inventory.
 * CanBrewing gates Brew: recipes whose ID contains "#Important" skip the encyclopedia checks,
 * while others must still have uses left and, if their entry type is known, be unlocked. Brew
 * removes each ingredient quantity times, adds the output, then uses up one use of consumable
 * recipes. BrewFail randomly removes ingredient copies when a recipe carries a failure penalty.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Ability;
using UnityEngine;
using TalviNex.Core.ContentDatabase;

namespace TalviNex.NewBrewing
{
    public static class Brewer
    {
        const string IMPORTANT_NAME_SYMBOL = "#Important";

        /// <summary>
        /// Important recipes bypass the use-count and unlock checks, so only ingredient counts
        /// decide.
        /// </summary>
        public static bool CanBrewing(BrewingRecipe recipe, int quantity, Inventory inventory = null)
        {
            if (recipe.ID.Contains(IMPORTANT_NAME_SYMBOL))
                return AreIngredientsSufficient(recipe.Ingredients, quantity, inventory);


            if (IsRecipeUnusable(recipe))
                return false;

            return AreIngredientsSufficient(recipe.Ingredients, quantity, inventory);
        }

        /// <summary>
        /// A recipe is unusable when its use count is zero, or when the encyclopedia knows its type
        /// but it is not unlocked. Entries of Unknown type pass the second test.
        /// </summary>
        static bool IsRecipeUnusable(BrewingRecipe recipe)
        {
            bool current = Encyclopedia.GetData(recipe.ID).UseCount == 0;
            bool previous = Encyclopedia.GetDataType(recipe.ID) != Encyclopedia.DataType.Unknown && !Encyclopedia.IsUnlocked(recipe.ID);
            return current || previous;
        }

        /// <summary>
        /// Each listed ingredient is compared on its own against quantity, so quantity 3 with only
        /// 2 of one ingredient returns false there. An empty ingredient list returns true.
        /// </summary>
        static bool AreIngredientsSufficient(IEnumerable<ItemDefinition> ingredients, int quantity, Inventory inventory = null)
        {
            foreach (ItemDefinition ingredient in ingredients)
            {
                int itemCount = InventoryUtility.GetItemCount(inventory, ingredient);
                if (itemCount < quantity)
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsInventorySlotEnough(BrewingRecipe recipe, int quantity, Inventory inventory = null)
        {
            if (recipe == null) return false;
            // Without an inventory, the inventory of the default inventory identifier is used.
            inventory = inventory ? inventory : InventorySystemManager.GetInventoryIdentifier().Inventory;
            var requiredItems = recipe.Ingredients.Select(x => new ItemInfo(x, quantity)).ToArray();
            var result = new ItemInfo[1] { new(recipe.OutputItem, quantity) };
            // The main collection must actually be a FixedSizeItemCollection, or this cast throws.
            return InventoryUtility.PredictAddItem((FixedSizeItemCollection)(object)inventory.MainItemCollection, requiredItems, result);
        }

        public static bool Brew(BrewingRecipe recipe, int quantity, Inventory inventory = null)
        {
            inventory = inventory ? inventory : InventorySystemManager.GetInventoryIdentifier().Inventory;
            // The check runs on the resolved inventory, so it sees the same items that are removed
            // below.
            if (!CanBrewing(recipe, quantity, inventory)) return false;

            foreach (ItemDefinition ingredient in recipe.Ingredients)
            {
                // Each brew takes one of every ingredient, so quantity copies are removed per
                // ingredient.
                InventoryUtility.RemoveItem(inventory, new ItemInfo(ingredient, quantity));
            }

            InventoryUtility.AddItemWithFailsafe(inventory, new ItemInfo(recipe.OutputItem, quantity), null);

            if (recipe.ID.Contains(IMPORTANT_NAME_SYMBOL) == false)
            {
                var data = Encyclopedia.GetData(recipe.ID);
                if (data.Info is ConsumableRecipeInfo)
                {
                    // Clamped at zero so the use count never goes negative. Only
                    // ConsumableRecipeInfo entries lose uses.
                    data.UseCount = Mathf.Max(data.UseCount - 1, 0);
                }
            }

            return true;
        }

        public static ItemDefinitionAmount[] BrewFail(BrewingRecipe recipe, int quantity, float destroyProbability = 0.5f, Inventory inventory = null)
        {
            // Lazily lists every ingredient once per brew, e.g. ingredients [A,B] with quantity 2
            // give A,B,A,B.
            var recipeItems = Enumerable
                .Repeat(recipe.Ingredients, quantity)
                .SelectMany(x => x);

            if (recipe.HasFailurePenalty == false)
            {
                // Without a penalty nothing is removed and an empty array is returned.
                return System.Array.Empty<ItemDefinitionAmount>();
            }

            // Each copy is rolled on its own against destroyProbability. Items whose name holds
            // the important symbol are never destroyed. Hits are grouped by ID into counts, so two
            // A hits become (A,2).
            var itemCounter = recipeItems
                   .Where(x => x.name.Contains(IMPORTANT_NAME_SYMBOL) == false)
                   .Where(x => UnityEngine.Random.value <= destroyProbability)
                   .GroupBy(x => x.ID, x => x)
                   .Select(x => new ItemDefinitionAmount(x.FirstOrDefault(), x.Count()))
                   .ToArray();


            inventory = inventory ? inventory : InventorySystemManager.GetInventoryIdentifier().Inventory;
            foreach (ItemDefinitionAmount pair in itemCounter)
            {
                InventoryUtility.RemoveItem(inventory, new ItemInfo(pair.ItemDefinition, pair.Amount));
            }

            return itemCounter;
        }
    }
}
