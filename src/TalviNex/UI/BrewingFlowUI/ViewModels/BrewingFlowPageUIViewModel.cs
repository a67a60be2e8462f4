/*
 * Runs the brewing flow page, which hides every HUD element while it is open and shows the recipe
 * view and an inventory picker for choosing ingredients. OpenIngredientSelectUI stores the already
 * chosen ingredients and a callback, then activates and binds the player's main item collection.
 * The inventory filters its slots through IsIngredientItemAvailable, which allows only items in
 * the allowed category that are not already chosen. A tap on an allowed slot passes the item
 * definition to the callback. Setting CurrentIngredientState refreshes the slots, and the
 * slot-update hook then draws the selected slot's cursor for that state.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.Manufacture;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using System;

#endregion

namespace TalviNex.UI.BrewingFlowUI.ViewModels
{
    public class BrewingFlowPageUIViewModel : PageUIViewModel<Views.BrewingFlowPageUIView>
    {
        /// <summary>
        /// Chooses the cursor drawn on the focused inventory slot during ingredient selection.
        /// </summary>
        public enum IngredientState
        {
            Nothing,
            Applying,
            Rejected,
        }

        [SerializeField]
        private InventoryUIViewModel _inventoryViewModel;

        [SerializeField]
        private Views.BrewingRecipeUIView _recipeView;

        [SerializeField]
        private ItemCategory _allowItemCategory;

        [SerializeField]
        private LocalizedString _localizedString_DisabledSlotSelectedMessage;

        /// <summary>
        /// The ingredients already chosen, which are excluded from the picker; null means none are
        /// excluded.
        /// </summary>
        private IReadOnlyCollection<ItemDefinition> _selectedIngredients;

        /// <summary>
        /// Receives the definition of the tapped ingredient; cleared when the picker or page
        /// closes, after which taps reach no one.
        /// </summary>
        private Action<ItemDefinition> _ingredientSelectedCallback;

        private IngredientState _currentIngredientState;

        /// <summary>
        /// Each assignment refreshes every inventory slot, even when the value does not change, so
        /// the cursor redraws at once.
        /// </summary>
        public IngredientState CurrentIngredientState
        {
            get => _currentIngredientState;
            set
            {
                _currentIngredientState = value;

                _inventoryViewModel.ItemSlotsPresenter.Refresh();
            }
        }

        /// <summary>
        /// The hooks are attached before the base binding and detached in the same order in
        /// UnbindViews.
        /// </summary>
        protected override void BindViews()
        {
            _inventoryViewModel.AfterInventorySlotUpdatedCallback = InventoryViewModel_AfterInventorySlotUpdated;
            _inventoryViewModel.PredicateAvailableItemMethod = IsIngredientItemAvailable;
            _inventoryViewModel.OnTapSubmit += InventoryViewModel_TapSubmitted;

            base.BindViews();
        }
        protected override void UnbindViews()
        {
            _inventoryViewModel.AfterInventorySlotUpdatedCallback = null;
            _inventoryViewModel.PredicateAvailableItemMethod = null;
            _inventoryViewModel.OnTapSubmit -= InventoryViewModel_TapSubmitted;

            base.UnbindViews();
        }

        /// <summary>
        /// Hides all HUD elements for as long as the page is open; View_OnClose shows them again.
        /// </summary>
        protected override void View_OnOpen(IUIData viewData = null)
        {
            HUDVisibilityController.Hide(HUDType.All);
        }

        /// <summary>
        /// Drops the chosen ingredients and the callback, then closes both sub-views before the HUD
        /// comes back.
        /// </summary>
        protected override void View_OnClose(PageUIView sender)
        {
            _selectedIngredients = null;

            _ingredientSelectedCallback = null;

            CloseRecipeUIView();
            CloseIngredientSelectUI();

            HUDVisibilityController.Show(HUDType.All);
        }

        /// <summary>
        /// Slots that are empty or locked are left as the refresh drew them.
        /// </summary>
        private void InventoryViewModel_AfterInventorySlotUpdated(IInventoryGridItemPresenter presenter, ItemStack model)
        {
            if (model == null || model.Amount == 0)
                return;

            if (presenter.IsLocked)
                return;

            // Only the slot at the inventory's selected index gets focus and a state cursor.
            if (_inventoryViewModel.SelectedIndex == presenter.Index)
            {
                presenter.HasFocus = true;

                // Applying shows the selected cursor and Rejected the rejected one. Nothing leaves
                // the cursor the refresh cleared it to.
                switch (_currentIngredientState)
                {
                    case IngredientState.Applying: presenter.CursorState = CursorState.Selected; break;
                    case IngredientState.Rejected: presenter.CursorState = CursorState.Rejected; break;
                }
            }
        }

        /// <summary>
        /// Empty slots are ignored. A filled slot that fails the ingredient filter posts a
        /// high-priority system message instead of calling back.
        /// </summary>
        private void InventoryViewModel_TapSubmitted(ItemCollection dataSource, int submittedIndex)
        {
            if (_inventoryViewModel.IsEmptySlot(submittedIndex))
                return;

            var selectedItemStack = _inventoryViewModel.GetItemStackByIndex(submittedIndex);

            if (!IsIngredientItemAvailable(selectedItemStack))
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High,
                    new SystemMessageFormat(_localizedString_DisabledSlotSelectedMessage.GetLocalizedStringSafe()));
                return;
            }

            _ingredientSelectedCallback?.Invoke(selectedItemStack.Item.ItemDefinition);
        }

        private bool IsSelectedIngredient(ItemDefinition itemDefinition)
        {
            // A null selection counts as nothing chosen, so every item in the allowed category
            // passes.
            return _selectedIngredients?.Contains(itemDefinition) ?? false;
        }

        /// <summary>
        ///     인벤토리 UI의 검색 조건을 나타내는 메서드로 사용됩니다.
        /// </summary>
        public bool IsIngredientItemAvailable(ItemStack predicateTarget)
        {
            return _allowItemCategory.InherentlyContains(predicateTarget.Item, true) &&
                   !IsSelectedIngredient(predicateTarget.Item.ItemDefinition);
        }

        /// <summary>
        /// Activates the recipe view and fills it from the recipe; the quantity argument is not
        /// read.
        /// </summary>
        public void OpenRecipeUIView(BrewingRecipe recipe, int quantity)
        {
            _recipeView.gameObject.SetActive(true);
            _recipeView.SetContent(recipe);
        }

        public void SetRecipeFocus(int focusIndex)
        {
            _recipeView.SetFocus(focusIndex);
        }

        public void CloseRecipeUIView()
        {
            _recipeView.gameObject.SetActive(false);
        }

        /// <summary>
        /// The state is reset before the new selection and callback are stored, so the refresh it
        /// triggers still uses the previous filter.
        /// </summary>
        public void OpenIngredientSelectUI(IReadOnlyCollection<ItemDefinition> selectedIngredients, Action<ItemDefinition> ingredientSelectedCallback)
        {
            CurrentIngredientState = IngredientState.Nothing;

            _selectedIngredients = selectedIngredients;
            _ingredientSelectedCallback = ingredientSelectedCallback;

            var playerInventory = InventoryUtility.PlayerInventory;

            _inventoryViewModel.gameObject.SetActive(true);

            // Binding and selecting wait in a coroutine until the inventory is active in the
            // hierarchy. Since the coroutine runs on this component, it stops if this object is
            // disabled first.
            StartCoroutine(Routine());

            IEnumerator Routine()
            {
                yield return new WaitUntil(() => _inventoryViewModel.gameObject.activeInHierarchy);

                _inventoryViewModel.BindItemCollection(playerInventory.MainItemCollection);
                _inventoryViewModel.Select();
            }
        }

        /// <summary>
        /// Clears the event-system selection only when the inventory holds it, then unbinds the
        /// collection before hiding the inventory. The chosen-ingredient list is kept until the
        /// page closes.
        /// </summary>
        public void CloseIngredientSelectUI()
        {
            CurrentIngredientState = IngredientState.Nothing;
            _ingredientSelectedCallback = null;

            if (_inventoryViewModel.IsSelected)
                EventSystem.current.SetSelectedGameObject(null);

            _inventoryViewModel.UnbindItemCollection();
            _inventoryViewModel.gameObject.SetActive(false);
        }
    }
}
