/*
 * Registers an encyclopedia remote-page list item in the recipe wish list under the item's ID.
 * Both the ID and the unlock state come from the view model cached in Awake.
 */
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.UI.Encyclopedia.ViewModels;
using UnityEngine;

namespace TalviNex
{
    [RequireComponent(typeof(RemotePageListItemUIViewModel))]
    public class RemotePagePotionRecipeRegistry : WishListRegistry
    {
        private RemotePageListItemUIViewModel _remotePageListItemUIViewModel;
        protected override WishListRegisterManager.WishListType WishListType => WishListRegisterManager.WishListType.Recipe;

        private void Awake()
        {
            _remotePageListItemUIViewModel = GetComponent<RemotePageListItemUIViewModel>();
        }

        public override void RegisterRecipe()
        {
            // Locked items are ignored, and unlocked ones go straight to the base Register call.
            if (!_remotePageListItemUIViewModel.IsUnlocked)
            {
                return;
            }

            base.Register();
        }

        protected override string GetRecipeKey()
        {
            return _remotePageListItemUIViewModel.ID;
        }
    }
}
