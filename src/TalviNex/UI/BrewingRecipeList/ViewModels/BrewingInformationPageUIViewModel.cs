/*
 * Fills the recipe detail page when it opens with a BrewingCraftUIData: the output name, icon,
 * description and difficulty sprite, plus one slot per ingredient that shows how many the player
 * owns against the chosen batch count. The count lives in the counter view model and is copied
 * into the shared BrewingPageUIContextData. That context also carries the last selected control
 * and the recipe-targeted flag across reopenings. Both craft buttons go through
 * TryShowBrewingPopup, which checks inventory space and then the ingredient slots' deficient state
 * before showing the start popup. Confirming the popup closes the DefaultUI root and sends
 * StartBrewing to the context's flow handler, and auto brewing is offered only for task tiers 1 to
 * 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using static TalviNex.Core.ContentDatabase.InventoryPredefinedRule;
using TalviNex.UI.Brewing;
using TalviNex.UI.BrewingInformation;
using TalviNex.UI.BrewingInformation.Views;
using TalviNex.UI.Brewing.ViewModels;
using TalviNex.UI.BrewingRecipeList.Views;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace TalviNex.UI.BrewingRecipeList.ViewModels
{
    public class BrewingInformationPageUIViewModel : PageUIViewModel<BrewingInformationPageUIView>
    {
        [FormerlySerializedAs("_deficientMessage")]
        [SerializeField, Header("재료 부족 메세지")]
        private LocalizedString _deficientIngredientMessage;

        [SerializeField, Header("인벤토리 슬롯 부족 메세지")]
        private LocalizedString _deficientInventoryMessage;

        [SerializeField, Header("난이도 표시 아이콘")]
        private Sprite _level1Sprite;

        [SerializeField] private Sprite _level2Sprite;
        [SerializeField] private Sprite _level3Sprite;
        [SerializeField] private Sprite _level4Sprite;
        [SerializeField] private Image _difficultyIconView;
        [SerializeField] private Image _outputIconView;
        [SerializeField] private TextMeshProUGUI _itemNameView;
        [SerializeField] private TextMeshProUGUI _itemDescriptionView;
        [SerializeField] private ListContainerUIView _itemListContainerUIView;
        [SerializeField] private AdjustCounterUIViewModel _adjustCounterUIViewModel;
        [SerializeField] private Button _manualCraftButtonView;
        [SerializeField] private Button _autoCraftButtonView;
        [SerializeField] private Image _deactiveAutoCraftView;
        [SerializeField] private BrewingRecipeListPageUIViewModel _brewingRecipeListUIViewModel;
        [SerializeField] private BrewingPotInformationUIViewModel _brewingPotInformationUIViewModel;

        [SerializeField] private Image[] _disableCoverBackgrounds;

        /// <summary>
        /// Upper bound for ChangeCraftCount, taken from the open data; the counter is focused only
        /// when this is above 1.
        /// </summary>
        private int _maxBrewingCount;
        /// <summary>
        /// Cached count of _ingredients that the slot loops use as the number of list slots, so it
        /// has to match what SetItemCount created.
        /// </summary>
        private int _ingredientsCount;

        private BrewingRecipe _currentBrewingRecipe;
        /// <summary>
        /// Kept as the recipe's enumerable; SetItemInfo converts it to an array and indexes it, so
        /// slot i shows the i-th ingredient in enumeration order.
        /// </summary>
        private IEnumerable<ItemDefinition> _ingredients;

        /// <summary>
        /// Captured by SetLastSelectedObject and written into ContextData only on close, so the
        /// next open can restore that selection.
        /// </summary>
        private GameObject _lastSelectedObject;

        /// <summary>
        /// Shared with the list page and replaced on each successful open; it stays null until
        /// then, which is why View_OnClose checks it.
        /// </summary>
        public BrewingPageUIContextData ContextData { get; private set; }

        protected override void View_OnOpen(IUIData viewData = null)
        {
            // Null or any other data type returns at once, leaving the page content and
            // ContextData as they were.
            if (viewData is not BrewingCraftUIData brewingCraftUIData)
            {
                return;
            }


            BrewingRecipe brewingRecipe = brewingCraftUIData.BrewingRecipe;
            _currentBrewingRecipe = brewingRecipe;

            _maxBrewingCount = brewingCraftUIData.MaxBrewingCount;

            ContextData = brewingCraftUIData.ContextData;

            ContextData.IsRecipeTargeted = true;
            ContextData.SelectedBrewingRecipe = this._currentBrewingRecipe;

            _itemNameView.text = brewingRecipe.OutputItem.GetItemName();
            _outputIconView.sprite = brewingRecipe.OutputItem.GetItemIcon();

            SetDifficultyView(brewingRecipe);

            _itemDescriptionView.text = brewingRecipe.OutputItem.GetItemDescription();
            _ingredients = brewingRecipe.Ingredients;
            _ingredientsCount = _ingredients.Count();
            // Creates the ingredient slots; SetItemInfoOnAdded fills a slot at the default output
            // amount of 1, and SetBrewingCount later refreshes every slot for the chosen count.
            _itemListContainerUIView.SetItemCount(_ingredientsCount);

            // With a maximum of 1 the counter gets no focus, so the count stays at its current
            // value.
            _adjustCounterUIViewModel.IsFocused = _maxBrewingCount > 1;

            int taskTier = TalviNex.Encyclopedia.GetTaskTier(brewingRecipe.ID);
            // Example: a tier of 0 or 5 disables auto brewing, and tiers 1 through 4 enable it;
            // when it is disabled the cover image is shown and the manual button gets the initial
            // selection.
            bool isAutoBrewable = 0 < taskTier && taskTier <= 4;

            _deactiveAutoCraftView.gameObject.SetActive(!isAutoBrewable);
            _autoCraftButtonView.interactable = isAutoBrewable;
            if (isAutoBrewable)
            {
                _autoCraftButtonView.Select();
            }
            else
            {
                _manualCraftButtonView.Select();
            }

            // The pot panel is refreshed with force first and then switched to recipe-selected
            // probability text; the estimated result is applied only when auto brewing is
            // available.
            _brewingPotInformationUIViewModel.UpdateContent(forceUpdate: true, false);
            _brewingPotInformationUIViewModel.SetFailureProbabilityText(isRecipeSelected: true);
            if (isAutoBrewable)
            {
                ApplyEstimatedResultToPotInformationUI();
            }

            // Restores a count above 1 kept in ContextData from an earlier visit; this also
            // refreshes the slots and, if the auto button is selected, the estimate.
            if (ContextData.BrewingCount > 1)
            {
                SetBrewingCount(ContextData.BrewingCount);
            }

            // Runs last, so a remembered selection overrides the auto/manual button chosen above.
            if (ContextData.LastSelectedObject != null)
            {
                EventSystem.current.SetSelectedGameObject(ContextData.LastSelectedObject);
            }
        }

        protected override void View_OnClose(PageUIView sender)
        {
            if (ContextData != null)
            {
                // The selection recorded during this visit is handed to the context for the next
                // open, and the slots are removed so the next recipe builds its own.
                ContextData.LastSelectedObject = _lastSelectedObject;
            }
            _itemListContainerUIView.RemoveAllItem();
        }

        private void SetDifficultyView(BrewingRecipe brewingRecipe)
        {
            // A difficulty outside the four levels leaves the previous sprite in place.
            switch (brewingRecipe.Difficulty)
            {
                case BrewingDifficulty.Level1:
                    _difficultyIconView.sprite = _level1Sprite;
                    break;
                case BrewingDifficulty.Level2:
                    _difficultyIconView.sprite = _level2Sprite;
                    break;
                case BrewingDifficulty.Level3:
                    _difficultyIconView.sprite = _level3Sprite;
                    break;
                case BrewingDifficulty.Level4:
                    _difficultyIconView.sprite = _level4Sprite;
                    break;
            }
        }

        public void SetItemInfoOnAdded(GameObject item, int index)
        {
            SetItemInfo(item, index);
        }

        /// <summary>
        /// Passes the batch count as the output amount, so each slot compares the owned quantity
        /// against it.
        /// </summary>
        private void UpdateItemInfoView(int amount)
        {
            for (int i = 0; i < _ingredientsCount; i++)
            {
                var item = _itemListContainerUIView.GetItemAtIndex(i);
                SetItemInfo(item, i, amount);
            }
        }

        /// <summary>
        /// Example: with 2 owned and an amount of 3, 2 &lt; 3 marks the slot Deficient, while an
        /// amount of 2 marks it Normal. Objects without ItemSlotUIView are skipped, and an Image on
        /// the slot is enabled after filling; CheckCanCraft later reads the state set here.
        /// </summary>
        private void SetItemInfo(GameObject item, int index, int outputAmount = 1)
        {
            if (!item.TryGetComponent(out ItemSlotUIView itemSlotUIView))
            {
                return;
            }

            var ingredients = _ingredients.ToArray();
            var itemDefinition = ingredients[index];
            int itemCount = InventoryUtility.PlayerInventory.GetItemCount(itemDefinition);

            itemSlotUIView.SetItem(itemDefinition, itemCount, outputAmount);
            itemSlotUIView.SetState(itemCount < outputAmount ? ItemSlotUIViewState.Deficient : ItemSlotUIViewState.Normal);

            if (!item.TryGetComponent(out Image image))
            {
                return;
            }

            image.enabled = true;
        }

        /// <summary>
        /// Input with a zero single axis is ignored, and the step comes from the x of the double
        /// axis. Example: amount 3 with x = -1 gives 2; results outside 1.._maxBrewingCount do
        /// nothing.
        /// </summary>
        public void ChangeCraftCount(PassiveInputProcessor sender)
        {
            if (sender.SignedSingleAxis == 0)
            {
                return;
            }

            int changeAmount = sender.SignedDoubleAxis.x;
            int newAmount = _adjustCounterUIViewModel.Amount + changeAmount;

            if (!(newAmount >= 1 && newAmount <= _maxBrewingCount))
            {
                return;
            }
            SetBrewingCount(newAmount);
        }

        /// <summary>
        /// Sets the counter without notifying its listeners, stores the count in ContextData and
        /// refreshes the slots. The estimate is re-applied only while the auto craft button is the
        /// selected object.
        /// </summary>
        public void SetBrewingCount(int count)
        {
            _adjustCounterUIViewModel.SetAmountWithoutNotify(count);
            ContextData.BrewingCount = count;

            UpdateItemInfoView(count);

            if (EventSystem.current.currentSelectedGameObject == _autoCraftButtonView.gameObject)
            {
                ApplyEstimatedResultToPotInformationUI();
            }
        }

        public void SetLastSelectedObject()
        {
            _lastSelectedObject = EventSystem.current.currentSelectedGameObject;
        }

        /// <summary>
        /// Returns false at the first slot that lacks ItemSlotUIView or is Deficient. It reads the
        /// states from the last slot refresh rather than counting the inventory again.
        /// </summary>
        private bool CheckCanCraft()
        {
            for (int i = 0; i < _ingredientsCount; i++)
            {
                GameObject itemView = _itemListContainerUIView.GetItemAtIndex(i);
                if (!itemView.TryGetComponent(out ItemSlotUIView itemSlotUIView))
                {
                    return false;
                }

                if (itemSlotUIView != null && itemSlotUIView.State == ItemSlotUIViewState.Deficient)
                {
                    return false;
                }
            }

            return true;
        }

        public void ApplyEstimatedResultToPotInformationUI()
        {
            _brewingPotInformationUIViewModel.ApplyEstimatedResult(_currentBrewingRecipe, _adjustCounterUIViewModel.Amount);
        }

        /// <summary>
        /// Refreshes the pot panel without force and with the second flag set, the reverse of the
        /// flags used on open.
        /// </summary>
        public void ResetPotInformationUI()
        {
            _brewingPotInformationUIViewModel.UpdateContent(false, true);
        }

        /// <summary>
        /// Inventory space is checked before ingredients, and only the first failing check shows
        /// its message; both use the counter's current amount.
        /// </summary>
        public void TryShowBrewingPopup(bool isAutoBrewing)
        {
            bool hasEnoughInventorySlot = NewBrewing.Brewer.IsInventorySlotEnough(_currentBrewingRecipe, _adjustCounterUIViewModel.Amount, InventoryUtility.PlayerInventory);
            if (!hasEnoughInventorySlot)
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_deficientInventoryMessage.GetLocalizedString()));
                return;
            }

            bool isEnoughIngredients = CheckCanCraft();
            if (!isEnoughIngredients)
            {
                NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(_deficientIngredientMessage.GetLocalizedString()));
                return;
            }

            ShowPopupPage(isAutoBrewing);
        }

        /// <summary>
        /// The DefaultUI root is closed before the event is sent, and the flow handler receives the
        /// recipe, the counter amount and the brewing mode with no event data.
        /// </summary>
        private void StartBrewing(bool isAutoBrewing)
        {
            RootUI root = UIManager.GetRootUI("DefaultUI");
            root.Close();
            ExecuteEvents.Execute<IBrewingEvent>(ContextData.BrewingFlowHandler, null, (handler, data)
                => handler.StartBrewing(_currentBrewingRecipe, _adjustCounterUIViewModel.Amount, isAutoBrewing));
        }

        private void ShowPopupPage(bool isAutoBrewing)
        {
            // For auto brewing, the penalty flag stays set only if the success probability at the
            // pot's current durability is below 100. A missing durability counts as 0. Example: a
            // probability of 95 leaves 5 and keeps the flag, while 100 clears it.
            bool isEffectExist = _currentBrewingRecipe.HasFailurePenalty;

            if (isAutoBrewing && isEffectExist)
            {
                float durability = NewBrewing.PotData.BrewingPotDataHandler.GetCurrentDurability(ContextData.PropID).GetValueOrDefault();
                isEffectExist = (100 - NewBrewing.PotData.BrewingPotDataHandler.GetAutoBrewingSuccessProbability(durability)) > 0;
            }

            // Brewing starts only through the popup's confirm callback; the cover images are
            // enabled while the popup is open and disabled when it closes.
            BrewingStartPopup.Show(hideOtherUIs: false
                , isAutoBrewing
                , quantity: _adjustCounterUIViewModel.Amount
                , isEffectExist
                , brewingCallback: () => StartBrewing(isAutoBrewing)
                , onOpenCallback: () => SetEnabledDisableBackGround(true)
                , onCloseCallback: () => SetEnabledDisableBackGround(false));
        }

        private void SetEnabledDisableBackGround(bool isActive)
        {
            foreach (Image background in _disableCoverBackgrounds)
            {
                background.enabled = isActive;
            }
        }
    }
}
