/*
 * Gates wish-list registration of a brewing recipe shown in a recipe list slot. The recipe is read
 * from the sibling view model, which is cached in Awake. Registration proceeds only when the
 * recipe's name is unlocked in the encyclopedia or its ID contains the "#Important" marker, and
 * the recipe ID serves as the wish-list key.
 */
using TalviNex.Core;
using TalviNex.UI.BrewingRecipeList.ViewModels;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(BrewingRecipeListContainerItemUIViewModel))]
    public class BrewingRecipeSlotRecipeRegistry : WishListRegistry
    {
        private BrewingRecipeListContainerItemUIViewModel _recipeSlotView;
        protected override WishListRegisterManager.WishListType WishListType => WishListRegisterManager.WishListType.Recipe;

        private void Awake()
        {
            _recipeSlotView = GetComponent<BrewingRecipeListContainerItemUIViewModel>();
        }

        public override void RegisterRecipe()
        {
            var brewingRecipe = _recipeSlotView.Data.BrewingRecipe;
            // Either condition is enough, so a locked recipe whose ID carries the marker still
            // registers.
            if (!Encyclopedia.IsUnlocked(brewingRecipe.name) && !brewingRecipe.ID.Contains("#Important"))
            {
                return;
            }

            base.RegisterRecipe();
        }

        protected override string GetRecipeKey()
        {
            if (_recipeSlotView == null)
            {
                Debug.LogError("[BrewingRecipeSlotRecipeRegistry] BrewingRecipeListContainerItemUIViewModel를 찾을 수 없습니다.");
                return null;
            }

            return _recipeSlotView.Data.BrewingRecipe.ID;
        }
    }
}
