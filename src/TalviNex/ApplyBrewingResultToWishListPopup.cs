/*
 * Shows a popup after brewing that compares the quantity registered on the wish list with the
 * quantity just brewed, and remembers what should stay on the wish list. Show passes the item,
 * brewed quantity, registered quantity and close callback to PopupFactory in that order, and
 * Initialized reads them back from args by position. Initialized fills the upper box with the
 * registered count. It then either reveals the completion text or fills the lower box with the
 * shortfall, and stores the item asset name and remaining amount. ChangeWishListDataAmount later
 * publishes that stored pair through a serialized event.
 */
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Serialization;
using TMPro;

namespace TalviNex
{
    public class ApplyBrewingResultToWishListPopup : AnimatedPopup
    {
        /// <summary>
        /// Upper box: the item, its name and the full count registered on the wish list before
        /// brewing.
        /// </summary>
        [SerializeField] private ItemSlotUIView _currentWishListItemBoxItemSlotView;
        [SerializeField] private TextMeshProUGUI _currentWishListItemBoxItemNameTextView;
        [SerializeField] private TextMeshProUGUI _currentWishListItemBoxQuantityTextView;
        
        /// <summary>
        /// Lower box: the item and the count still missing after brewing; it is only filled when
        /// the brewed amount falls short.
        /// </summary>
        [SerializeField] private ItemSlotUIView _appliedWishListItemBoxItemSlotView;
        [SerializeField] private TextMeshProUGUI _appliedWishListItemBoxItemNameTextView;
        [SerializeField] private TextMeshProUGUI _appliedWishListItemBoxQuantityTextView;

        /// <summary>
        /// Initialized sets one of these two groups to alpha 1 and the other to 0, so either the
        /// applied box or the completion text is visible.
        /// </summary>
        [SerializeField] private CanvasGroup _appliedWishListItemCanvasGroupView;
        [SerializeField] private CanvasGroup _completeTextCanvasGroupView;

        /// <summary>
        /// Carries the item asset name and the remaining amount; because it is serialized,
        /// listeners can be assigned in the inspector.
        /// </summary>
        [SerializeField] private UnityEngine.Events.UnityEvent<string, int> _onChangeWishListDataAmount = new UnityEngine.Events.UnityEvent<string, int>();
        
        /// <summary>
        /// Loaded before the first scene and used by Show whenever no prefab is passed.
        /// </summary>
        private static ApplyBrewingResultToWishListPopup _defaultPopupPrefab;
        /// <summary>
        /// Both values are computed in Initialized and sent by ChangeWishListDataAmount; the amount
        /// is 0 when the brewed quantity covers the request.
        /// </summary>
        private string _wishListItemName;
        private int _wishListItemAmount;
        
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<ApplyBrewingResultToWishListPopup>();
        }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);

            // 인자값 체크
            var brewingItemResult = args[0] as ItemDefinition;
            // args[1] is the brewed quantity and args[2] is the wish-list quantity, in the order
            // Show passes them.
            var brewingResultCurrentQuantity = (int)args[1];
            var requireBrewingItemCount = (int)args[2];
            var closedCallback = (Action)args[3];
            
            // A missing item logs and stops setup, so no views are filled and no close callback is
            // registered.
            if (brewingItemResult == null)
            {
                Debug.LogError($"[ApplyBrewingResultToWishListPopup] Item 값이 비어있습니다. 조제 완료된 아이템 데이터가 존재하지 않습니다.");
                return; 
            }
            
            _currentWishListItemBoxItemSlotView.SetItem(brewingItemResult);
            _currentWishListItemBoxItemNameTextView.SetText(Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(brewingItemResult));
            _currentWishListItemBoxQuantityTextView.SetText("×" + requireBrewingItemCount);

            // The event reports the ItemDefinition's asset name, not the localized display name
            // shown above.
            _wishListItemName = brewingItemResult.name;
            
            
            // Equal counts also count as complete: 3 registered and 3 brewed shows the completion
            // text with a remaining amount of 0.
            if (requireBrewingItemCount <= brewingResultCurrentQuantity)
            {
                _appliedWishListItemCanvasGroupView.alpha = 0;
                _completeTextCanvasGroupView.alpha = 1;

                _wishListItemAmount = 0;
            }
            else
            {
                // Shortfall example: 5 registered and 3 brewed leaves 2, which is shown as ×2 and
                // later reported through the event.
                var requireBrewingItemRemainCount = requireBrewingItemCount - brewingResultCurrentQuantity;

                _wishListItemAmount = requireBrewingItemRemainCount;
                
                _appliedWishListItemCanvasGroupView.alpha = 1;
                _completeTextCanvasGroupView.alpha = 0;

                _appliedWishListItemBoxItemSlotView.SetItem(brewingItemResult);
                _appliedWishListItemBoxItemNameTextView.SetText(Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(brewingItemResult));
                _appliedWishListItemBoxQuantityTextView.SetText("×" + requireBrewingItemRemainCount);
            }

            if (closedCallback != null)
                AddCompletelyCloseCallback(closedCallback);
        }
        

        public void ActivatePlayerInput()
        {
            GameInputManager.ActivatePlayerInput();
        }

        public void DeactivatePlayerInput()
        {
            GameInputManager.DeactivatePlayerInput();
        }

        /// <summary>
        /// Sends the values prepared in Initialized; if it is called before Initialized, it sends
        /// null and 0.
        /// </summary>
        public void ChangeWishListDataAmount()
        {
            _onChangeWishListDataAmount?.Invoke(_wishListItemName, _wishListItemAmount);
        }

        /// <summary>
        /// This is a coroutine that opens the popup and then yields each frame until IsOpened turns
        /// false, so a caller that yields on it resumes after the popup closes.
        /// </summary>
        public static IEnumerator Show(bool hideOtherUIs, ItemDefinition item, int brewingResultQuantity, 
            int wishListRegisteredQuantity, Action closedCallback = null, ApplyBrewingResultToWishListPopup popupPrefab = null)
        {
            var instance = PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs,
                item, brewingResultQuantity, wishListRegisteredQuantity, closedCallback) as ApplyBrewingResultToWishListPopup;

            yield return new WaitWhile(() => instance.IsOpened);
        }
    }
}
