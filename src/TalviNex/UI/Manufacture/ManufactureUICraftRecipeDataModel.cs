/*
 * Gives the detail view a recipe's display data and lock state. The recipe's name, icon,
 * description and required count come from its first ingredient, and the output data comes from
 * its main output. Item names, icons and descriptions are resolved through a static rule shared by
 * every instance.
 */
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.UI.Manufacture
{
    public struct ManufactureUICraftRecipeDataModel
    {
        /// <summary>
        /// Because this is static, ManufactureUI.Initialize sets it once for all instances. It must
        /// be set before any name, icon or description getter runs.
        /// </summary>
        internal static InventoryPredefinedRule PredefinedRule;
        public CraftingRecipe Recipe { get; }

        private ICraftRecipeLockChecker _lockCheck;
        public ManufactureUICraftRecipeDataModel(CraftingRecipe recipe, ICraftRecipeLockChecker lockChecker)
        {
            Recipe = recipe;
            _lockCheck = lockChecker;
        }

        /// <summary>
        /// Only a value built with the constructor has a lock checker to ask.
        /// </summary>
        public bool IsUnLocked(bool withOutNotify) => _lockCheck.IsUnLocked(Recipe, withOutNotify);

        public Sprite GetRecipeIcon()
        {
            return GetItemIcon(GetFirstIngredient().ItemDefinition.DefaultItem);
        }

        public string GetRecipeName()
        {
            return GetItemName(GetFirstIngredient().ItemDefinition.DefaultItem);
        }
        
        public string GetRecipeDescription()
        {
            return GetItemDescription(GetFirstIngredient().ItemDefinition.DefaultItem);
        }
        
        public int GetRecipeMainIngredientRequireCount()
        {
            return GetFirstIngredient().Amount;
        }

        public Sprite GetOutputIcon()
        {
            return GetItemIcon(GetFirstOutput().Item);
        }
        
        public string GetOutputName()
        {
            return GetItemName(GetFirstOutput().Item);
        }
        
        public string GetOutputDescription()
        {
            return GetItemDescription(GetFirstOutput().Item);
        }

        /// <summary>
        /// Expects at least one ingredient; element 0 is treated as the main ingredient by the
        /// recipe getters above.
        /// </summary>
        public ItemDefinitionAmount GetFirstIngredient()
        {
            return Recipe.Ingredients.ItemDefinitionAmounts.Array[0];
        }
        
        private ItemAmount GetFirstOutput()
        {
            return Recipe.MainItemAmountOutput.Value;
        }
        
        private string GetItemName(Item item)
        {
            return PredefinedRule.GetItemName(item);
        }
        
        private Sprite GetItemIcon(Item item)
        {
            return PredefinedRule.GetItemIcon(item);
        }
        
        private string GetItemDescription(Item item)
        {
            return PredefinedRule.GetItemDescription(item);
        }
    }
}
