/*
 * Builds the manufactured-items page of the wish list. Each wish entry's recipe ingredients are
 * scaled by that entry's output quantity, merged by item definition, sorted by the current sort
 * mode and pushed into the ingredient list view model. The bridge manager drives it through
 * OnConnected, UpdateContent, ChangeToNextSortMode and OnDisconnected, and OnConnected must supply
 * the wish data that UpdateContent reads. The sort mode lasts across updates and moves one step
 * per ChangeToNextSortMode call. OnEnable caches the list's Image, which UpdateContent and
 * OnDisconnected toggle, so the component must be enabled before either runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Core.ContentDatabase;
using TalviNex.LevelTheme;
using TalviNex.UI.WishItemIngredient.ViewModels;
using TalviNex.UI.WishList.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.WishList
{
    public class ManufacturedItemPresentBridge : MonoBehaviour, IWishListUIBridge
    {
        /// <summary>
        /// Member order matters: ChangeToNextSortMode steps through these by underlying value and
        /// wraps after the fourth back to the first.
        /// </summary>
        private enum IngredientSortType
        {
            ThemeAscending,
            ThemeDescending,
            ItemNameAscending,
            ItemNameDescending
        }
        
        [SerializeField] private WishItemIngredientListContainerUIViewModel _wishItemIngredientListContainerUIViewModel;
        [SerializeField] private TextMeshProUGUI _noRegisteredRecipeTextView;
        
        [SerializeField] private TextMeshProUGUI _typeTitleView;
        [SerializeField] private TextMeshProUGUI _totalItemsQuantityTextView;
        [SerializeField] private LocalizedString _wishListIngredientTypeTitle;
        
        [Header("재료 기준 정렬 메세지")]
        [SerializeField] private LocalizedString _sortThemAscendingMessage;
        [SerializeField] private LocalizedString _sortThemeDescendingMessage;
        [SerializeField] private LocalizedString _sortItemNameAscendingMessage;
        [SerializeField] private LocalizedString _sortItemNameDescendingMessage;
        [SerializeField] private KeyGuideGroup _ingredientTypeKeyGuideGroup;
        [SerializeField] private GameObject _requiredIngredientItemContainer;
        [SerializeField] private TextMeshProUGUI _requiredIngredientQuantityTextView;

        /// <summary>
        /// Starting at the last member means the first ChangeToNextSortMode call wraps to
        /// ThemeAscending.
        /// </summary>
        private IngredientSortType _ingredientListSortMode = IngredientSortType.ItemNameDescending;
        
        private WishListUIData _uiData;
        private UnityEngine.UI.Image _itemIngredientImage;
        
        // Presentation
        public WishListUIBridgeManager.WishListPresentType PresentType => WishListUIBridgeManager.WishListPresentType.Manufactured;

        private void OnEnable()
        {
            // The Image sits on the list container itself and is shown only while there are wish
            // entries to list.
            _itemIngredientImage = _wishItemIngredientListContainerUIViewModel.GetComponent<UnityEngine.UI.Image>();
        }

        public void OnConnected(WishListUIData uiData)
        {
            _uiData = uiData;
            // Items are reactivated here because OnDisconnected deactivated them when another page
            // took over.
            _wishItemIngredientListContainerUIViewModel.SetActiveAllItems(true);
        }

        public void OnDisconnected()
        {
            _wishItemIngredientListContainerUIViewModel.SetActiveAllItems(false);
            _itemIngredientImage.enabled = false;
            _ingredientTypeKeyGuideGroup.Hide();
        }

        public void UpdateContent(WishListIngredientViewType ingredientViewType)
        {
            // Drives both the key guide and the list image: with no wish entries, neither is
            // shown.
            bool isWishEmpty = !_uiData.WishListItems.Any();
            if (_uiData != null && !isWishEmpty)
            {
                _ingredientTypeKeyGuideGroup.Show();
            }
            else
            {
                _ingredientTypeKeyGuideGroup.Hide();
            }
            
            _typeTitleView.text = _wishListIngredientTypeTitle.GetLocalizedString();
            _itemIngredientImage.enabled = !isWishEmpty;
            // This page shows the distinct ingredient count in its own text view instead of the
            // total item quantity.
            _totalItemsQuantityTextView.gameObject.SetActive(false);
            
            var ingredientAmounts = GetWishListIngredientItemAmounts(_uiData);
            var sortedIngredientAmounts = SortWishListItemData(ingredientAmounts, _ingredientListSortMode);

            // An empty container is filled once with AddData. After that the existing slots are
            // refreshed with UpdateItemContents.
            if (_wishItemIngredientListContainerUIViewModel.GetItemAmount() <= 0)
            {
                _wishItemIngredientListContainerUIViewModel.AddData(sortedIngredientAmounts);
            }
            else
            {
                _wishItemIngredientListContainerUIViewModel.UpdateItemContents(sortedIngredientAmounts);
            }
            
            _wishItemIngredientListContainerUIViewModel.SelectLastOrDefaultItem();
            
            _requiredIngredientItemContainer.SetActive(true);
            // Counts distinct ingredient entries, not summed amounts. Count enumerates the
            // deferred sorted sequence again, so the sort runs a second time here.
            _requiredIngredientQuantityTextView.SetText(sortedIngredientAmounts.Count().ToString());
        }

        public void ChangeToNextSortMode(out string notifyMessage)
        {
            // Mathf.Repeat wraps the next index into 0..3. For example, ItemNameDescending is 3, 3
            // + 1 = 4, and Repeat(4, 4) = 0, giving ThemeAscending.
            _ingredientListSortMode = (IngredientSortType)Mathf.Repeat((int)_ingredientListSortMode + 1, 4);

            var notifyMessageLocalized = _ingredientListSortMode switch
            {
                IngredientSortType.ThemeAscending => _sortThemAscendingMessage,
                IngredientSortType.ThemeDescending => _sortThemeDescendingMessage,
                IngredientSortType.ItemNameAscending => _sortItemNameAscendingMessage,
                IngredientSortType.ItemNameDescending => _sortItemNameDescendingMessage,
                _ => throw new ArgumentOutOfRangeException()
            };

            // The caller receives the resolved text for the mode just selected, ready to show as a
            // notification.
            notifyMessage = notifyMessageLocalized.GetLocalizedString();
        }
        
        private static IEnumerable<WishItemIngredientListContainerItemData> SortWishListItemData(
            IEnumerable<WishItemIngredientListContainerItemData> uiData, IngredientSortType sortType)
        {
            // OrderBy is deferred, so the returned sequence is sorted each time it is enumerated.
            // Name sorts compare the name from the default inventory rule.
            var sortedItemsData = sortType switch
            {
                IngredientSortType.ThemeAscending => uiData.OrderBy(GetLevelThemeTypeHashValue),
                IngredientSortType.ThemeDescending => uiData.OrderByDescending(GetLevelThemeTypeHashValue),
                IngredientSortType.ItemNameAscending => uiData.OrderBy(x =>
                    InventoryPredefinedRule.Default.GetItemName(x.IngredientItemDefinition)),
                IngredientSortType.ItemNameDescending => uiData.OrderByDescending(x =>
                    InventoryPredefinedRule.Default.GetItemName(x.IngredientItemDefinition)),
                _ => throw new ArgumentOutOfRangeException(nameof(sortType), sortType, null)
            };
            
            return sortedItemsData;
        }

        /// <summary>
        /// Looks for a theme in three places and stops at the first hit: a "Source" creature
        /// attribute, then a "LevelTheme" attribute, then the theme of a crafting recipe named
        /// after the item. Items are then ordered by the hash code of that theme.
        /// </summary>
        private static int GetLevelThemeTypeHashValue(WishItemIngredientListContainerItemData uiData)
        {
            var itemContainer = uiData.IngredientItemDefinition;
            
            if (itemContainer.TryGetAttributeValue("Source", out CreatureInfo encyclopediaInfo))
            {
                return encyclopediaInfo.LevelThemeType.GetHashCode();
            }
            
            if (itemContainer.TryGetAttributeValue("LevelTheme", out LevelThemeType levelThemeType))
            {
                return levelThemeType.GetHashCode();
            }

            var recipe = InventorySystemManager.GetCraftingRecipe(uiData.IngredientItemDefinition.name);
            if (recipe != null)
            {
                return recipe.Theme.GetHashCode();
            }
            
            Debug.LogError($"[IngredientPresentBridge] {itemContainer.name} 에서 테마 정보를 찾을 수 없습니다.");
            // int.MaxValue puts items with no theme after all others in ascending order and before
            // them in descending order.
            return int.MaxValue;
        }

        private IEnumerable<WishItemIngredientListContainerItemData> GetWishListIngredientItemAmounts(WishListUIData uiData)
        {
            var wishListItems = uiData.WishListItems;
            // The list starts empty, so a wish list with no entries yields an empty sequence.
            var ingredientItems = new List<WishItemIngredientListContainerItemData>();
            
            if (wishListItems.Any())
            {
                foreach (var wishListItem in wishListItems)
                {
                    var ingredientItemAmounts = wishListItem.Original_IngredientDefinitionAmounts;
                    var itemQuantity = wishListItem.OutputItemQuantity;
                
                    // The same list is passed for every entry, so ingredients shared between
                    // recipes collapse into one row.
                    MergeDuplicateItems(ref ingredientItems, itemQuantity, ingredientItemAmounts);
                }
            }

            return ingredientItems;
        }
        
        private void MergeDuplicateItems(ref List<WishItemIngredientListContainerItemData> items, int itemQuantity, ItemDefinitionAmount[] itemDefinitionAmounts)
        {
            foreach (var itemDefinitionAmount in itemDefinitionAmounts)
            {
                // Rows are matched by ItemDefinition. For example, a wish of quantity 2 needing 3
                // wood gives 6, and a second wish of quantity 1 needing 4 wood adds 4, for 10.
                var currentItem = items.Find(x => x.IngredientItemDefinition == itemDefinitionAmount.ItemDefinition);
                if (currentItem != null)
                {
                    currentItem.IngredientItemAmount += itemQuantity * itemDefinitionAmount.Amount;
                }
                else
                {
                    // The type is decided only when the ingredient is first added. An item counts
                    // as manufactured when a crafting recipe is found under its definition's name,
                    // and as collected otherwise.
                    var isManufacturedItem =
                        InventorySystemManager.GetCraftingRecipe(itemDefinitionAmount.ItemDefinition.name)
                            ? IngredientType.ManufacturedItem
                            : IngredientType.CollectedItem;

                    var newItemData = new WishItemIngredientListContainerItemData(
                        isManufacturedItem,
                        itemDefinitionAmount.ItemDefinition,
                        itemQuantity * itemDefinitionAmount.Amount);

                    items.Add(newItemData);
                }
            }
        }
    }
}
