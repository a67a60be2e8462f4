/*
 * Presents the wish list as its registered output items rather than their ingredients. OnConnected
 * stores the shared WishListUIData, and each UpdateContent reads it to toggle the key guide, write
 * the title and count, order the items by the current sort mode and hand them to the list view
 * model. ChangeToNextSortMode only moves the mode and returns its localized notice, and the new
 * order appears on the next UpdateContent. OnDisconnected hides the items and key guide but keeps
 * the stored data and sort mode.
 */
using System;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.UI.WishList.ViewModels;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.UI.WishList
{
    /// <summary>
    /// Shows the registered output items themselves, with a count out of 20 and its own sort cycle.
    /// </summary>
    public class OutputItemPresentBridge : MonoBehaviour, IWishListUIBridge
    {
        /// <summary>
        /// ChangeToNextSortMode steps through these by their underlying values 0 to 3, so the
        /// declaration order is the cycle order.
        /// </summary>
        public enum OutputItemSortType
        {
            RegisterAscending,
            RegisterDescending,
            WishListTypeAscending,
            WishListTypeDescending
        }
        
        [SerializeField] private WishItemListContainerUIViewModel _wishListContainerUIViewModel;
        [SerializeField] private TextMeshProUGUI _typeTitleView;
        [SerializeField] private TextMeshProUGUI _totalItemsQuantityTextView;
        [SerializeField] private LocalizedString _wishListOutputItemTypeTitle;
        
        [Header("결과물 기준 정렬 메세지")]
        [SerializeField] private LocalizedString _sortRegisterAscendingMessage;
        [SerializeField] private LocalizedString _sortRegisterDescendingMessage;
        [SerializeField] private LocalizedString _sortOutputItemTypeAscendingMessage;
        [SerializeField] private LocalizedString _sortOutputItemTypeDescendingMessage;
        [SerializeField] private KeyGuideGroup _outputTypeKeyGuideGroup;
        [SerializeField] private GameObject _requiredIngredientItemContainer;
            
        /// <summary>
        /// The first ChangeToNextSortMode call wraps this to RegisterAscending.
        /// </summary>
        private OutputItemSortType _outputItemListSortMode = OutputItemSortType.WishListTypeDescending;
        /// <summary>
        /// Set only by OnConnected and not cleared on disconnect, so a later UpdateContent still
        /// reads the last connected data.
        /// </summary>
        private WishListUIData _uiData;

        // Presentation
        public WishListUIBridgeManager.WishListPresentType PresentType => WishListUIBridgeManager.WishListPresentType.OutputItem;

        public void OnConnected(WishListUIData uiData)
        {
            _uiData = uiData;
            _wishListContainerUIViewModel.SetActiveAllItems(true);
        }

        /// <summary>
        /// This only hides things; the sort mode survives, so reconnecting shows the last chosen
        /// order.
        /// </summary>
        public void OnDisconnected()
        {
            _wishListContainerUIViewModel.SetActiveAllItems(false);
            _outputTypeKeyGuideGroup.Hide();
        }

        public void UpdateContent(WishListIngredientViewType ingredientViewType)
        {
            // The key guide is shown only when data is present and at least one item is
            // registered.
            if (_uiData != null && _uiData.WishListItems.Any())
            {
                _outputTypeKeyGuideGroup.Show();
            }
            else
            {
                _outputTypeKeyGuideGroup.Hide();
            }
            
            _typeTitleView.text = _wishListOutputItemTypeTitle.GetLocalizedString();
            // The capacity of 20 is fixed here. For example, 7 registered items shows "7/20".
            _totalItemsQuantityTextView.text =
                string.Format(
                    "{0}/{1}",
                    _uiData.WishListItems.Count(),
                    20);
            _totalItemsQuantityTextView.gameObject.SetActive(true);
            
            // This uses _uiData without a null guard, so OnConnected must run first.
            var sortedUiData = SortWishListItemData(_uiData, _outputItemListSortMode);
            
            // Each item is wrapped with the same ingredientViewType; the LINQ query is lazy, so
            // sorting and wrapping run only when the sequence is enumerated.
            var itemDataArray = sortedUiData
                .Select(x => new WishItemListContainerItemData(x, ingredientViewType));
                
            _wishListContainerUIViewModel.UpdateItemContent(itemDataArray);
            // The manufactured-item view turns this container on, so this view hides it.
            _requiredIngredientItemContainer.SetActive(false);
        }
        
        /// <summary>
        /// Mathf.Repeat returns a float that the cast truncates; for example,
        /// WishListTypeDescending (3) plus 1 gives 4, which repeats to 0, RegisterAscending.
        /// </summary>
        public void ChangeToNextSortMode(out string notifyMessage)
        {
            // The literal 4 must match the number of OutputItemSortType values.
            _outputItemListSortMode = (OutputItemSortType) Mathf.Repeat((int) _outputItemListSortMode + 1, 4);

            var notifyMessageLocalized = _outputItemListSortMode switch
            {
                OutputItemSortType.RegisterAscending => _sortRegisterAscendingMessage,
                OutputItemSortType.RegisterDescending => _sortRegisterDescendingMessage,
                OutputItemSortType.WishListTypeAscending => _sortOutputItemTypeAscendingMessage,
                OutputItemSortType.WishListTypeDescending => _sortOutputItemTypeDescendingMessage,
                _ => throw new ArgumentOutOfRangeException()
            };

            notifyMessage = notifyMessageLocalized.GetLocalizedString();
        }

        private static System.Collections.Generic.IEnumerable<WishListItemData> SortWishListItemData(
            WishListUIData uiData, OutputItemSortType sortType)
        {
            // The register modes do not sort: RegisterDescending passes the items in their stored
            // order and RegisterAscending in reverse. The type modes order by
            // SortByTypeAscending's key and keep the stored order among equal keys.
            var sortedItemsData = sortType switch
            {
                OutputItemSortType.RegisterAscending => uiData.WishListItems.Reverse(),
                OutputItemSortType.RegisterDescending => uiData.WishListItems,
                OutputItemSortType.WishListTypeAscending => uiData.WishListItems.OrderBy(SortByTypeAscending),
                OutputItemSortType.WishListTypeDescending => uiData.WishListItems.OrderByDescending(SortByTypeAscending),
                _ => throw new ArgumentOutOfRangeException(nameof(sortType), sortType, null)
            }; 
            
            return sortedItemsData;
        }

        /// <summary>
        /// Potions sort before collectibles in ascending order (the order the page lists them in). Any other
        /// WishListType throws, so a new type needs a case here.
        /// </summary>
        private static int SortByTypeAscending(WishListItemData wishListItemData)
        {
            // With these keys, descending order puts collectibles before potions.
            var sortValue = wishListItemData.Type switch
            {
                WishListRegisterManager.WishListType.Potion => 0,
                WishListRegisterManager.WishListType.Collectible => 1,
                _ => throw new ArgumentOutOfRangeException()
            }; 
            
            return sortValue;
        }
    }
}
