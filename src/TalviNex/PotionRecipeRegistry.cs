/*
 * Registers the potion recipe shown on a recipe page in the recipe wish list, keyed by the potion
 * recipe's name, once its encyclopedia unlock level is reached. While enabled, it listens to the
 * manager's register and unregister events. When an event carries this page's key, it forwards
 * that key to the inherited callback, so the page learns of changes to its recipe that pass
 * through the manager.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(RecipePageView))]
    public class PotionRecipeRegistry : WishListRegistry
    {
        private RecipePageView _recipePageView;
        protected override WishListRegisterManager.WishListType WishListType => WishListRegisterManager.WishListType.Recipe;

        private void Awake()
        {
            _recipePageView = GetComponent<RecipePageView>();
        }

        private void OnEnable()
        {
            // Both events share one handler, so the callback gets only the key and cannot tell a
            // registration from a removal.
            _wishListRegisterManager.OnRegistered += OnRegisteredByRemotePage;
            _wishListRegisterManager.OnUnregistered += OnRegisteredByRemotePage;
        }

        private void OnDisable()
        {
            _wishListRegisterManager.OnRegistered -= OnRegisteredByRemotePage;
            _wishListRegisterManager.OnUnregistered -= OnRegisteredByRemotePage;
        }

        private void OnRegisteredByRemotePage(string key)
        {
            if (key == GetRecipeKey())
            {
                _onRegisterRecipe?.Invoke(key);
            }
        }

        [Button("레시피 등록하기")]
        public override void RegisterRecipe()
        {
            if (Encyclopedia.IsUnlocked(Encyclopedia.GetData(_recipePageView.RecipeInfo.DataIdentifier, true).UnlockLevel))
            {
                Register();
            }
        }

        protected override string GetRecipeKey()
        {
            return _recipePageView.RecipeInfo.PotionRecipe.name;
        }
    }
}
