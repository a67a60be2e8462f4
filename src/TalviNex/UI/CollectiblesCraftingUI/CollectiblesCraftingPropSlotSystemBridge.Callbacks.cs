/*
 * Holds the crafting callbacks delivered at connection and opens the ingredient delivery page for
 * a chosen prop slot. OpenIngrediantUI matches a recipe by the slot's GUID and passes the stored
 * callbacks along, substituting its own ReleaseCallback as the exit action. Releasing replaces the
 * callbacks with an empty set so a later opening does not reuse them.
 */
using TalviNex.Core.CollectiblesCraftingSystem;
using TalviNex.Core.ContentDatabase;
using TalviNex.HUD;
using TalviNex.UI.Core.UVMP.IO;
using TalviNex.UI.GridBuildingSystem.Shared;
using System;
using UnityEngine;
using UnityEngine.Events;
using TalviNex;

namespace TalviNex.UI.CollectiblesCraftingUI
{
    public class CollectiblesCraftingPropSlotSystemBridge : ConnectableUIViewModel
    {
        public override string RequiredDataTypeName => CollectiblesCraftingUISystemBridgeCommonTypes.CallbacksDataID;

        /// <summary>
        /// Starts non-null so OpenIngrediantUI can read it before any connection.
        /// </summary>
        private CollectiblesCraftingCallbacks _callbacks = new CollectiblesCraftingCallbacks();

        [SerializeField] private UnityEvent<bool> _onHandleCraftResultPopup = new UnityEvent<bool>();

        protected override void OnConnect(IUIData viewData)
        {
            // Other data types leave the current callbacks in place.
            if (viewData is not CollectiblesCraftingCallbacks callbacks)
            {
                return;
            }

            _callbacks = callbacks;
        }

        /// <summary>
        /// Overwrites only OpenLastUICallback on the current callbacks; a later connect or release
        /// discards it.
        /// </summary>
        public void GetOpenLastUICallback(Action action)
        {
            _callbacks.OpenLastUICallback = action;
        }

        public void OpenIngrediantUI(PropSlotData propSlotData)
        {
            CollectiblesCraftingRecipeData recipeData = CollectiblesCraftingSystemManager.MatchRecipe(propSlotData.GUID);
            CollectiblesIngredientDeliverySystemBridgeData bridgeData = new CollectiblesIngredientDeliverySystemBridgeData
            {
                RecipeData = recipeData,
                OpenLastUICallback = _callbacks.OpenLastUICallback,
                ExitCallback = ReleaseCallback,
                SuccessCallback = _callbacks.SuccessCallback,
                PropSlotData = propSlotData,
            };
            
            UIViewController.ShowPage(CollectiblesCraftingUISystemBridgeCommonTypes.IngredientsUIID, bridgeData);
        }

        void OnCanvasClosed()
        {
            ReleaseCallback();
        }

        void ReleaseCallback()
        {
            _callbacks = new CollectiblesCraftingCallbacks();
        }
    }
}
