/*
 * Holds an incubator's stats and works out the ingredient count for a recipe, lowering it once the
 * ingredient creature's theme reward is reached.
 */
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core;
using TalviNex.Time;
using UnityEngine;

namespace TalviNex.Manufacture
{
    [System.Serializable]
    public struct IncubatorSpec
    {
        public GameTime EstimateTime;
        public int RequiredMaterialCount;
        public int ThemeBonusMaterialReduction;
        public int OutputAmount;
        public int AdditionalOutputAmount;
        public int TotalRepeatCount;

        /// <summary>
        /// Falls back to RequiredMaterialCount when there is no ingredient, no creature info or an
        /// unreached reward; otherwise it subtracts the reduction with a floor of 1, e.g. 5 − 2 =
        /// 3, and 5 − 9 gives 1.
        /// </summary>
        public int CalculateFinalRequiredMaterialCount(CraftingRecipe recipe)
        {
            var ingredient = ManufactureCrafter.GetIngredientFromRecipe(recipe);
            if (!ingredient) return RequiredMaterialCount;
            if (!Encyclopedia.TryGetCreatureInfo(ingredient, out var info)) return RequiredMaterialCount;
            var themeName = info.LevelThemeType.ToString().ToLower();
            if (!Encyclopedia.IsThemeRewardReachedByID($"{themeName}-creature-60")) return RequiredMaterialCount;
            return Mathf.Max(1, RequiredMaterialCount - ThemeBonusMaterialReduction);
        }
    }
}
