/*
 * Connects a finished brew to the wish list. Given an output name, it shows the apply popup under
 * a pause-menu pause if that name is registered; otherwise it fires the closed event at once.
 * Either way, listeners get a single continuation point. SetWishListDataAmount writes back the
 * chosen remaining amount.
 */
using System.Collections;
using System.Collections.Generic;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.WishList;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.WishList
{
    public class ApplyBrewingResultToWishListHandler : MonoBehaviour
    {
        private WishListRegisterManager _wishListRegisterManager;
        
        [SerializeField]
        private UnityEvent<string> _onWishListPopupClosed = new ();


        public void OnEnable()
        {
            // Fetched once and kept; the other methods dereference it, so they rely on OnEnable
            // having run.
            if (_wishListRegisterManager == null)
            {
                _wishListRegisterManager = Manager.Get<WishListRegisterManager>();
            }
        }

        public void SetWishListDataAmount(string key, int amount)
        {
            // A positive amount updates the entry and flags it as changed; zero or a negative
            // amount removes the entry and calls the change check with false.
            if (amount > 0)
            {
                _wishListRegisterManager.SetWishListDataAmount(key, amount);
                _wishListRegisterManager.CheckWishListDataIsChanged(key);
            }
            else
            {
                _wishListRegisterManager.Unregister(key);
                _wishListRegisterManager.CheckWishListDataIsChanged(key, false);
            }
        }

        public void TryShowApplyBrewingResultToWishListPopup(string outputItemName)
        {
            var wishListData = _wishListRegisterManager.GetWishListData(outputItemName);
            if (wishListData is not null)
            {
                StartCoroutine(OpenApplyWishListPopup(wishListData));
            }
            else
            {
                // No registered entry means no popup, so the closed event fires immediately with
                // the same name that was passed in.
                _onWishListPopupClosed?.Invoke(outputItemName);
            }
        }
        
        private IEnumerator OpenApplyWishListPopup(WishListRegisterManager.WishListData wishListData)
        {
            // Play stays paused until the yielded Show completes; the popup is given a brewing
            // quantity of 1 and the registered amount, and its close callback passes the recipe
            // key onward.
            PauseController.Pause(PauseType.PauseMenu, new PauseResumeExecuteInfo(this));
            var outputUltimateItemDefinition = InventorySystemManager.GetItemDefinition(wishListData.RecipeKey);
            yield return ApplyBrewingResultToWishListPopup.Show(hideOtherUIs: true,
                item: outputUltimateItemDefinition, brewingResultQuantity: 1, wishListRegisteredQuantity: wishListData.Amount, closedCallback: () =>
                {
                    _onWishListPopupClosed?.Invoke(wishListData.RecipeKey);
                }
                );
            PauseController.Resume(PauseType.PauseMenu, new PauseResumeExecuteInfo(this));
        }
    }
}
