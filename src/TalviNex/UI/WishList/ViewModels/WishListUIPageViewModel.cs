/*
 * Drives the wish-list page. It rebuilds the page data from the registered wish-list entries on
 * every refresh, looking each one up in the brewing or collectibles-crafting table and expanding
 * its ingredients one level, and then hands the data to the bridge manager. The bridge manager
 * connects a bridge and repaints it for the current ingredient view, and this class then updates
 * the page indicator and the empty-list hints. Input handlers change the bridge or view state
 * first and then call UpdateContent. The bridge is disconnected when the view finishes closing and
 * before the wish-list type changes. Separately, an unread dot follows the register manager's
 * changed-data list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using NaughtyAttributes;
using GameplayIngredients;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.Managers;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Brewing.Data;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.WishList.Views;
using TalviNex.WishList;
using UnityEngine;
using EventSystem = UnityEngine.EventSystems.EventSystem;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.UI.WishList.ViewModels
{
    public class WishListUIPageViewModel : PageUIViewModel<WishListPageUIView>
    {
        [SerializeField]
        private TextMeshProUGUI _noRegisteredRecipeTextView;

        [SerializeField]
        private TextMeshProUGUI _changeIngredientViewTypeTextView;

        [SerializeField]
        private ToastMessageUIView _toastMessageView;

        [SerializeField]
        private LocalizedString _collectItemLocalizedString;

        [SerializeField]
        private LocalizedString _manufacturItemLocalizedString;

        [SerializeField]
        private WishListUIBridgeManager _bridgeManager;

        [SerializeField]
        private KeyGuideGroup _emptyWishListKeyGuideGroup;

        [SerializeField]
        private Image _indicatorView;

        [SerializeField]
        private PageIndicator _pageIndicator;
        
        [SerializeField]
        private GameObject _ingredientTypeUIContainer;

        [SerializeField]
        private WishListUIAudioController _wishListUIAudioController;
        
        /// <summary>
        /// Read and written through the WishListIngredientViewType property, so the toggle label is
        /// rewritten on every change; it starts at Original (value 0).
        /// </summary>
        private WishListIngredientViewType _currentWishListIngredientViewType;
        
        /// <summary>
        /// Static and assigned in Awake from the shared Table; the static lookup methods below read
        /// it, so Awake must run on an instance before any data is built.
        /// </summary>
        private static BrewingRecipeDataTableAsset _brewingRecipeDataTableAsset;

        private static CollectiblesCraftingRecipeDataTableAsset _collectiblesCraftingRecipeDataTableAsset;

        private WishListUIData _uiData;

        /// <summary>
        /// Fetched from Manager on every access rather than cached in a field.
        /// </summary>
        private static WishListRegisterManager _wishListRegisterManager =>
            Manager.Get<WishListRegisterManager>();
    
        private WishListIngredientViewType WishListIngredientViewType
        {
            get => _currentWishListIngredientViewType;
            // Original sets the label to the collect-item string and Collects sets it to the
            // manufacture-item string; any other value throws after the field has already been
            // stored.
            set
            {
                _currentWishListIngredientViewType = value;
                switch (value)
                {
                    case WishListIngredientViewType.Original:
                        _changeIngredientViewTypeTextView.text = _collectItemLocalizedString.GetLocalizedString();
                        break;
                    case WishListIngredientViewType.Collects:
                        _changeIngredientViewTypeTextView.text = _manufacturItemLocalizedString.GetLocalizedString();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(value), value, null);
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();
        
            _collectiblesCraftingRecipeDataTableAsset = CollectiblesCraftingRecipeDataTableAsset.Table;
            _brewingRecipeDataTableAsset = BrewingRecipeDataTableAsset.Table;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
        
            // Reset disconnects the bridge once the close animation completes, so a reopened page
            // connects again from scratch.
            _view.OnCloseComplete += Reset;

            // The handler is subscribed only when the manager exists at enable time.
            if (_wishListRegisterManager != null)
            {
                _wishListRegisterManager.OnWishListDataChanged += UpdateUnreadIndicator;
            }
            
            UpdateUnreadIndicator();
            // The page indicator has three pages; UpdateContent picks the page from the current
            // present type.
            _pageIndicator.PageSize = 3;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        
            _view.OnCloseComplete -= Reset;
            
            _wishListRegisterManager.OnWishListDataChanged -= UpdateUnreadIndicator;
        }

        protected override void View_OnOpen(IUIData viewData = null)
        {
            _uiData = GetWishListUIData();

            // Clears any selected UI object, then initializes the bridge manager; the bridge is
            // connected with fresh data only inside UpdateContent.
            EventSystem.current.SetSelectedGameObject(null);
            _bridgeManager.Initialize();
            UpdateContent();
        }
    
        private void UpdateUnreadIndicator()
        {
            // The dot is shown while at least one entry is in the changed list, and hidden when
            // that list is empty.
            _indicatorView.gameObject.SetActive(_wishListRegisterManager.ChangedWishListDataList.Count > 0);
        }

        private static WishListUIData GetWishListUIData()
        {
            // Entries whose recipe key is not found in their table come back null and are filtered
            // out here, so the page can hold fewer items than are registered.
            return new WishListUIData(_wishListRegisterManager.WishListDataList
                .Select(GetWishListData).Where(data => data != null));
        }

        /// <summary>
        /// Expands each direct ingredient one level: an ingredient with its own crafting recipe is
        /// replaced by that recipe's ingredients times the amount needed, and others are kept as they are. Duplicates are
        /// not merged, so two crafted ingredients sharing a part list it twice.
        /// </summary>
        private static WishListItemData GetWishListData(WishListRegisterManager.WishListData wishListData)
        {
            // Collects_IngredientDefinitionAmounts 채우기
            var outputItemKey = wishListData.RecipeKey;
            // Either getter returns null (and warns) when the key is missing from its table; such
            // an entry is left off the page.
            var resultData = wishListData.Type == WishListRegisterManager.WishListType.Potion
                ? GetWishListPotionData(outputItemKey)
                : GetWishListCollectiblesCraftingData(outputItemKey);
            if (resultData == null) return null;
            // Example: a wanted A×2 whose recipe is B×3 plus C×1 adds B×6 and C×2; an ingredient
            // with no recipe is copied unchanged.
            var definitionAmountList = new List<ItemDefinitionAmount>();
            foreach (var definitionAmount in resultData.Original_IngredientDefinitionAmounts)
            {
                // The crafting recipe is looked up by the ingredient definition's name.
                var recipe = InventorySystemManager.GetCraftingRecipe(definitionAmount.ItemDefinition.name);
                if (recipe != null)
                {
                    var ingredientDefinitionAmounts = recipe.Ingredients.ItemDefinitionAmounts;
                    definitionAmountList.AddRange(ingredientDefinitionAmounts.Select(x =>
                        new ItemDefinitionAmount(x.ItemDefinition, x.Amount * definitionAmount.Amount)));
                }
                else
                {
                    definitionAmountList.Add(definitionAmount);
                }
            }
            // Original_IngredientDefinitionAmounts is left as built by the getter; only the
            // expanded list and the registered amount are filled in here.
            resultData.Collects_IngredientDefinitionAmounts = definitionAmountList.ToArray();
            resultData.OutputItemQuantity = wishListData.Amount;

            return resultData;
        }
        
        private static WishListItemData GetWishListPotionData(string outputItemKey)
        {
            if (!_brewingRecipeDataTableAsset.TryGetBrewingRecipe(outputItemKey, out var brewingRecipe))
            {
                Debug.LogWarning($"[{nameof(WishListUIPageViewModel)}] {outputItemKey} Key를 가진 레시피 데이터가 {nameof(BrewingRecipeDataTableAsset)}에 존재하지 않습니다.");
                return null;
            }
        
            var outputName = InventoryPredefinedRule.Default.GetItemName(brewingRecipe.OutputItem);
            // Every brewing ingredient counts as 1, so an ingredient listed twice becomes two
            // separate entries of 1.
            var ingredientDefinitionAmounts = brewingRecipe.Ingredients
                .Select(x => new ItemDefinitionAmount(x, 1));
            
            return new WishListItemData
            {
                OutputItemKey = outputItemKey,
                OutputName = outputName,
                Type = WishListRegisterManager.WishListType.Potion,
                Original_IngredientDefinitionAmounts = ingredientDefinitionAmounts.ToArray()
            };
        }
        
        private static WishListItemData GetWishListCollectiblesCraftingData(string outputItemKey)
        {
            // The wish-list key is used as the item definition name, and that definition is the
            // lookup key into the collectibles table.
            var outputUltimateItemDefinition = InventorySystemManager.GetItemDefinition(outputItemKey);
            if (!_collectiblesCraftingRecipeDataTableAsset.TryGetRecipe(outputUltimateItemDefinition, out var collectibleCraftingRecipe))
            {
                Debug.LogWarning($"[{nameof(WishListUIPageViewModel)}] {outputItemKey} Key를 가진 레시피 데이터가 {nameof(CollectiblesCraftingRecipeDataTableAsset)}에 존재하지 않습니다.");
                return null;
            }
        
            var outputName = collectibleCraftingRecipe.Name;
            var ingredientList = collectibleCraftingRecipe.Ingredients;
            
            return new WishListItemData
            {
                OutputItemKey = outputItemKey,
                OutputName = outputName,
                Type = WishListRegisterManager.WishListType.Collectible,
                Original_IngredientDefinitionAmounts = ingredientList.ToArray()
            };
        }

        public void UpdateContent()
        {
            // Order matters: fresh data is built, and the bridge is connected to it before the
            // empty checks and the repaint read from it.
            _uiData = GetWishListUIData();
            
            _bridgeManager.ConnectBridge(_uiData);
            
            _noRegisteredRecipeTextView.gameObject.SetActive(!_uiData.WishListItems.Any());
            if (!_uiData.WishListItems.Any())
            {
                _emptyWishListKeyGuideGroup.Show();
            }
            else
            {
                _emptyWishListKeyGuideGroup.Hide();
            }
            _bridgeManager.Repaint(WishListIngredientViewType);
            // Enum GetHashCode yields the int value, so each present type maps to its ordinal
            // page, for example OutputItem's position in WishListPresentType.
            _pageIndicator.PageIndex = _bridgeManager.CurrentPresentType.GetHashCode();
            // The ingredient view toggle is shown only on the OutputItem presentation, matching
            // the guard in ChangeIngredientViewType.
            _ingredientTypeUIContainer.SetActive(_bridgeManager.CurrentPresentType == WishListUIBridgeManager.WishListPresentType.OutputItem);
        }

        public void ChangeWishListType(PassiveInputProcessor inputProcessor)
        {
            // Only horizontal navigation with a non-zero x switches types; a vertical-only input
            // returns before anything is disconnected.
            if (inputProcessor.Type != PassiveInputType.NavigateDoubleAxis)
                return;

            var signedDoubleAxis = inputProcessor.SignedDoubleAxis;
            if (Mathf.Approximately(signedDoubleAxis.x, 0))
                return;
            
            // The current bridge is disconnected before the manager switches type by the sign of
            // x; UpdateContent then connects the new bridge.
            Reset();
            
            _wishListUIAudioController.PlayChangeWishListPageAudio();
            _bridgeManager.ChangeWishListType(_uiData, signedDoubleAxis.x);
            UpdateContent();
        }

        public void OnSort()
        {
            // The bridge manager advances its sort mode and returns a message, which is shown as a
            // toast before the page repaints in the new order.
            _bridgeManager.ChangeToNextSortMode(out var message);
            _toastMessageView.SetContent(message);
            UpdateContent();
        }
        
        public void ChangeIngredientViewType(PassiveInputProcessor inputProcessor)
        {
            if (inputProcessor.Type != PassiveInputType.UpdateButton)
                return;

            if (!inputProcessor.IsPressed)
                return;
            
            if (_bridgeManager.CurrentPresentType != WishListUIBridgeManager.WishListPresentType.OutputItem)
                return;
            
            // Cycles through the enum: Original (0) + 1 gives 1, which is Collects, and Collects
            // (1) + 1 gives 2, which Mathf.Repeat(2, 2) wraps back to 0, which is Original.
            WishListIngredientViewType =
                (WishListIngredientViewType)Mathf.Repeat((float) (WishListIngredientViewType + 1),
                    Enum.GetValues(typeof(WishListIngredientViewType)).Length);
            _wishListUIAudioController.PlayChangeIngredientPresentTypeAudio();
            UpdateContent();
        }

        private void Reset()
        {
            // Called on close completion and before each type change; the next UpdateContent
            // connects a bridge again.
            _bridgeManager.DisconnectBridge();
        }

        public void TryCloseUI()
        {
            if (_view.IsOpened)
            {
                // A close is requested only while the view is open, through the forwarding
                // observer under the "HUD/WishList" key.
                UIInputControlForwardingObserver.NotifyClose("HUD/WishList");
            }
        }
    }

    /// <summary>
    /// The values' order defines the cycle in ChangeIngredientViewType, so new values join the
    /// rotation in declaration order.
    /// </summary>
    public enum WishListIngredientViewType
    {
        Original,
        Collects
    }
}
