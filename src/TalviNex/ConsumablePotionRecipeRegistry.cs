/*
 * Supplies the wish-list key for a consumable potion recipe page, which is the name of the page's
 * potion recipe asset. The page view is cached in Awake, and registration itself is inherited
 * unchanged.
 */
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(ConsumableRecipePageView))]
    public class ConsumablePotionRecipeRegistry : WishListRegistry
    {
        private ConsumableRecipePageView _consumableRecipePageView;
        protected override WishListRegisterManager.WishListType WishListType => WishListRegisterManager.WishListType.Recipe;

        private void Awake()
        {
            _consumableRecipePageView = GetComponent<ConsumableRecipePageView>();
        }

        protected override string GetRecipeKey()
        {
            return _consumableRecipePageView.RecipeInfo.PotionRecipe.name;
        }
    }
}
