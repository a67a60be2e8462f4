/*
 * Drives the sell-to-merchant screen. It copies the sellable catalog from an item database onto a
 * fixed set of slot objects under a pivot, shows details for the focused slot, and runs a
 * step-by-step sale when a slot is submitted. Setup must run before RebuildView, Open or any slot
 * input, because every later step reads the database, transaction, dialogue and currency tab
 * stored there. Slots report focus, submit and cancel through events wired in RebuildView. Submit
 * starts a coroutine that talks through the merchant dialogue, asks for a quantity and a
 * confirmation, performs the transaction, then rebuilds and refreshes the view. A shared input
 * delay and an opening flag keep new input from starting a step while dialogue is still playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opsive.Shared.Utility;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.UI.Views;
using Opsive.UltimateInventorySystem.UI.Views.Inventory;
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Item = Opsive.UltimateInventorySystem.Core.Item;
using Price = TalviNex.Commerce.Price;

namespace TalviNex
{
    public class ItemSalesPanel : MonoBehaviour, IRetractableUI, IUiIdentifier, INavigationalUiGroup
    {
        #region Fields

        [Header("인벤토리 슬롯들의 부모 Pivot")] [SerializeField]
        private RectTransform _pivot;

        /// <summary>
        /// Called at the end of RebuildView, after slot contents have been reassigned.
        /// </summary>
        [SerializeField] private GridLayoutNavigationAutoConfigure _slotGridNavigation;

        [SerializeField] private ItemInfoUIView _itemInfoPanel;

        [SerializeField] private QuantitySelectResponse _quantitySelector;

        [SerializeField] private UserConfirmMenu _confirmMenu;


        [SerializeField] private ScrollRect _scrollRect;


        /// <summary>
        /// FormerlySerializedAs keeps values that scenes and prefabs stored under the old field
        /// name.
        /// </summary>
        [FormerlySerializedAs("OnSlotFocused")] [SerializeField]
        private UnityEvent<StoreInventorySlot> _onSlotFocused;

        /// <summary>
        /// Raised just before a sale flow starts, and only for a non-empty slot with a valid item
        /// location.
        /// </summary>
        [SerializeField] private UnityEvent OnSlotSelected;
        
        /// <summary>
        /// Raised when a slot reports cancel while the input delay is not active.
        /// </summary>
        [SerializeField] private UnityEvent _cancelEvent;

        private IStoreItemDataBase _itemDataBase;
        private GeneralTransaction _salesTransaction;
        private MerchantDialogue _merchantDialogue;
        private CurrencyTab _currencyTab;
        /// <summary>
        /// Sibling index under the pivot of the last focused slot; LastFocus reads it back, and
        /// Setup and Close reset it to 0.
        /// </summary>
        private int _lastFocusIndex;
        /// <summary>
        /// Sibling index of the last submitted slot; LastSelection falls back to the first slot
        /// when the slot at this index has no Selectable.
        /// </summary>
        private int _lastSelectionIndex;
        private CurrencyAlias _primaryCurrency;
        /// <summary>
        /// True from Open until the opening dialogue finishes; while it is set, slot submissions
        /// are ignored.
        /// </summary>
        private bool _isOpening;

        /// <summary>
        /// Armed after each dialogue step; while it evaluates true, submit and cancel from slots
        /// are ignored.
        /// </summary>
        private readonly DelayForSeconds _userInputDelay = new DelayForSeconds();

        #endregion Fields


        #region Handles

        public UnityEvent<StoreInventorySlot> OnSlotFocused => _onSlotFocused;

        /// <summary>
        /// Walks the pivot's children again on every read.
        /// </summary>
        private int InventorySlotCount => GetAllSlots().Count();

        public string UiIdentifier => "StoreUI_SalesPanel";

        /// <summary>
        /// Goes through GetAllSlots, so this is the first child that carries a StoreInventorySlot.
        /// </summary>
        public Selectable FirstSelection =>
            GetAllSlots().ElementAt(0).GetComponent<Selectable>();

        private Selectable LastFocus =>
            GetAllSlots().ElementAt(_lastFocusIndex).GetComponent<Selectable>();

        public Selectable LastSelection
        {
            get
            {
                var selection = GetAllSlots().ElementAt(_lastSelectionIndex).GetComponent<Selectable>();
                return selection != null ? selection : FirstSelection;
            }
        }


        /// <summary>
        /// Position in an encyclopedia task list whose score rises when a candy item is sold.
        /// </summary>
        private const int INDEXOF_POTION_USAGE_COUNT_TASK = 1;
        #endregion Handles


        /// <summary>
        /// Every focus change centers the focused slot in the scroll view; OnDestroy removes the
        /// same listener.
        /// </summary>
        void Start()
        {
            _onSlotFocused.AddListener(SetScrollToCenter);
        }

        void OnDestroy()
        {
            _onSlotFocused.RemoveListener(SetScrollToCenter);
        }

        private void SetScrollToCenter(StoreInventorySlot slot)
        {
            _scrollRect.ScrollToCenter(slot.transform as RectTransform, RectTransform.Axis.Vertical);
        }

        /// <summary>
        /// Stores the collaborators that every other method relies on and resets both remembered
        /// indices, so a new setup starts from the first slot.
        /// </summary>
        public void Setup(IStoreItemDataBase itemDataBase, GeneralTransaction salesTransaction,
            MerchantDialogue merchantDialogue, CurrencyTab currencyTab, CurrencyAlias primaryCurrency)
        {
            _itemDataBase = itemDataBase;
            _salesTransaction = salesTransaction;
            _merchantDialogue = merchantDialogue;
            _currencyTab = currencyTab;
            _primaryCurrency = primaryCurrency;

            _lastFocusIndex = 0;
            _lastSelectionIndex = 0;
        }

        /// <summary>
        /// Pairs catalog entries, ordered by SlotFlattenIndex, with slot views in child order.
        /// Entries beyond the number of slots are dropped, and slots beyond the number of entries
        /// are emptied. For example, 7 entries and 10 slots give 7 filled or locked slots and 3
        /// empty ones; 12 entries and 10 slots show only the first 10.
        /// </summary>
        public void RebuildView()
        {
            {
                var source = _itemDataBase.GetCatalogSlots(MerchandisePattern.UserCanSell);
                var slots = GetAllSlots().GetEnumerator();
                foreach (var catalogSlot in source
                             .OrderBy(e => e.SlotFlattenIndex))
                {
                    if (!slots.MoveNext()) 
                        break;

                    var slotView = slots.Current;
                    
                    if(!slotView)
                        continue;
                    
                    // Release clears the slot's event handlers before reuse. The other branches
                    // clear them through MakeEmpty, so every slot is released before its handlers
                    // are attached again below, and repeated rebuilds do not stack subscriptions.
                    slotView.Release();

                    if (catalogSlot.State == ItemCatalogSlot.SlotState.Empty)
                    {
                        slotView.Setup(default, null);
                        slotView.MakeEmpty();
                        continue;
                    }

                    // A locked slot keeps its item info, while MakeLock disables its selection
                    // trigger and shows the lock image.
                    if (catalogSlot.State == ItemCatalogSlot.SlotState.Lock)
                    {
                        slotView.Setup(catalogSlot.ItemInfo, _itemDataBase);
                        slotView.MakeLock(true);
                        continue;
                    }


                    slotView.Setup(catalogSlot.ItemInfo, _itemDataBase);
                    slotView.MakeLock(false);

                    // An item listed in the catalog but not currently for sale stays selectable
                    // and is only darkened; UserSalesFlow later answers it with a refusal phrase.
                    if (!_itemDataBase.ForSale(MerchandisePattern.UserCanSell, slotView.AllocatedItem))
                    {
                        slotView.MakeDarken(true);
                    }
                }

                // Any slots left over once the catalog runs out are cleared.
                while(slots.MoveNext())
                {
                    var slotView = slots.Current;
                    if(!slotView)
                        continue;
                    
                    slotView.Setup(default, null);
                    slotView.MakeEmpty();
                }
            }

            foreach (var stockSlot in GetAllSlots())
            {
                stockSlot.OnFocused += OnCertainSlotFocused;
                stockSlot.OnSelected += OnCertainSlotSelected;
                stockSlot.OnCanceled += OnCertainSlotCanceled;
            }

            _slotGridNavigation.AutoConfigure();
        }

        /// <summary>
        /// Redraws each slot from the database, then redraws the item info panel for the slot
        /// matching LastFocus, then the currency tab. It does not reassign items; RebuildView does
        /// that.
        /// </summary>
        public void RefreshView()
        {
            foreach (var slot in GetAllSlots())
            {
                slot.RefreshView();
                
                if (LastFocus != null && LastFocus.gameObject == slot.gameObject)
                {
                    RefreshItemInfoPanel(slot.ItemLocation);
                }
            }
            
            _currencyTab.RefreshView();
        }

        public bool IsOpened => gameObject.activeSelf;


        /// <summary>
        /// Does nothing when the panel is already active. The currency tab and panel appear at
        /// once, but selection stays blocked until the coroutine has cleared the info panel and
        /// dialogue, scrolled to the top (normalized position 1), finished the opening phrase and
        /// armed the input delay.
        /// </summary>
        public void Open()
        {
            if (IsOpened)
                return;

            _isOpening = true;
            
            _currencyTab.Open();
            gameObject.SetActive(true);

            IEnumerator cg()
            {
                _itemInfoPanel.SetContent(null);

                _merchantDialogue.ClearDialogue();

                _scrollRect.verticalNormalizedPosition = 1;

                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.SellingStarted,FirstSelection);
                
                _userInputDelay.Apply(this, _userInputDelayTime);
                
                _isOpening = false;
            }

            StartCoroutine(cg());
        }

        /// <summary>
        /// Deselects the last focused slot before hiding, then resets both remembered indices so
        /// the next opening starts at the first slot.
        /// </summary>
        public void Close()
        {
            if (!IsOpened)
                return;

            LastFocus.OnDeselect(null);
            
            _currencyTab.Close();
            gameObject.SetActive(false);

            _lastFocusIndex = 0;
            _lastSelectionIndex = 0;
        }

        //Helpers

        private IEnumerable<StoreInventorySlot> GetAllSlots()
        {
            // Lazily yields the pivot's children in sibling order, skipping any without a
            // StoreInventorySlot; each caller walks the hierarchy again.
            for (int i = 0; i < _pivot.childCount; i++)
            {
                var child = _pivot.GetChild(i);
                var result = child.GetComponent<StoreInventorySlot>();
                if (result)
                    yield return result;
            }
        }

        /// <summary>
        /// Records the sibling index and raises OnSlotFocused, which scrolls to the slot. It then
        /// shows item details, or clears the info panel for an empty slot.
        /// </summary>
        private void OnCertainSlotFocused(StoreInventorySlot slot)
        {
            _lastFocusIndex = slot.transform.GetSiblingIndex();
            OnSlotFocused.Invoke(slot);
            Debug.Log($"Focus Slot is Empty?:{slot.IsEmptySlot}");

            if (slot.IsEmptySlot)
            {
                _itemInfoPanel.SetContent(null);
                return;
            }

            RefreshItemInfoPanel(slot.ItemLocation);
        }

        /// <summary>
        /// An invalid location clears the panel. Otherwise the panel shows the database price when
        /// the item is for sale and Price.NotAvailable when it is not, with the primary currency
        /// passed as the fallback.
        /// </summary>
        private void RefreshItemInfoPanel(ItemLocation itemLocation)
        {
            if (!itemLocation.IsValid())
            {
                _itemInfoPanel.SetContent(null);
                return;
            }

            var item = itemLocation.GetItem();

            var forSale = _itemDataBase.ForSale(MerchandisePattern.UserCanSell, item);
            var price = _itemDataBase.GetPrice(MerchandisePattern.UserCanSell, item);

            _itemInfoPanel.SetContentWithPrice(item.ItemDefinition,
                (CurrencyAmount)(forSale ? price : Price.NotAvailable),
                fallbackCurrency: _primaryCurrency);
        }
        
        /// <summary>
        /// Uses the dialogue controller's response delay when an instance exists, otherwise 0.5
        /// seconds.
        /// </summary>
        private float _userInputDelayTime
        {
            get
            {
                return DialogueController.Instance
                    ? DialogueController.Instance.ResponseInputDelay
                    : 0.5f;
            }
        }

        /// <summary>
        /// Ignored while the input delay runs or the panel is still opening. The selection index is
        /// recorded before the empty and invalid-location checks, so LastSelection also follows a
        /// slot that starts no sale.
        /// </summary>
        private void OnCertainSlotSelected(StoreInventorySlot slot)
        {
            if (_userInputDelay || _isOpening)
                return;
            
            _lastSelectionIndex = slot.transform.GetSiblingIndex();

            Debug.Log($"{nameof(StoreInventorySlot)}가 선택되었습니다. Empty?:{slot.IsEmptySlot}");

            if (slot.IsEmptySlot)
            {
                Debug.Log($"비어있는 슬롯을 선택하였습니다. 거래할 아이템을 특정할 수 없습니다.");
                return;
            }

            if (!slot.ItemLocation.IsValid())
            {
                Debug.Log($"거래자 간에 주고받을 아이템의 위치가 명확하지 않습니다. 거래를 수행하지 않습니다.");
                return;
            }

            OnSlotSelected.Invoke();

            StartCoroutine(UserSalesFlow(slot));
        }

        private void OnCertainSlotCanceled()
        {
            if(_userInputDelay)
                return;

            _cancelEvent.Invoke();
        }

        /// <summary>
        /// Runs one sale as a coroutine: a refusal if the item is not for sale, an optional
        /// quantity choice, a price offer, a yes/no confirmation, then the transaction. Every exit
        /// path re-arms the input delay before ending.
        /// </summary>
        IEnumerator UserSalesFlow(StoreInventorySlot slot)
        {
            var location = slot.ItemLocation;
            var item = location.GetItem();

            if (!location.IsValid())
            {
                Debug.LogError($"선택한 ItemLocation이 유효하지않습니다.");
                yield break;
            }

            if (!_itemDataBase.ForSale(MerchandisePattern.UserCanSell, item))
            {
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.IaintBuyThatOne,
                    LastFocus);

                _userInputDelay.Apply(this, _userInputDelayTime);
                yield break;
            }

            // Clearing the UI selection keeps navigation from moving between slots while the
            // flow's own menus are up; the cursor stays visible on the chosen slot meanwhile.
            EventSystem.current.SetSelectedGameObject(null);
            
            slot.ForceCursorVisible(true);
            slot.MakeCursorSelected(true);

            var stockCount = _itemDataBase.GetStock(MerchandisePattern.UserCanSell, location);
            var quantity = 1;

            // Only a stock of two or more asks for a quantity. A stock of 5 gives a range of 1 to
            // 5 starting at 1, while a stock of 1 or less sells exactly one without asking.
            if (stockCount >= 2)
            {
                yield return _merchantDialogue.TalkPhraseAsync(
                    MerchantDialoguePack.MerchantPhrases.HowManyItemsDoYouWannaSell);

                _quantitySelector.SetRange(1, stockCount);
                _quantitySelector.Quantity = 1;
                _quantitySelector.Open();

                // Waits one frame at a time until the selector records a choice or is closed from
                // elsewhere.
                while (!_quantitySelector.IsClosed && _quantitySelector.Selection == QuantitySelectResponse.UserSelection.NotSelectedYet)
                    yield return null;

                // Closing the selector or choosing anything but Confirm ends the sale with a
                // regret phrase; on Confirm, Quantity is read before the selector is closed.
                if (_quantitySelector.IsClosed || _quantitySelector.Selection != QuantitySelectResponse.UserSelection.Confirm)
                {
                    _quantitySelector.Close();

                    yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.ItIsaShame,LastFocus);

                    slot.MakeCursorSelected(false);
                    _userInputDelay.Apply(this, _userInputDelayTime);
                    yield break;
                }

                quantity = _quantitySelector.Quantity;

                _quantitySelector.Close();
            }

            // The database's unit price is scaled by Multiply. The single-item phrase receives
            // only the price string; the multi-item phrase also receives the count, for example
            // "3" and the price for three units.
            var price = _itemDataBase.GetPrice(MerchandisePattern.UserCanSell, item);
            price = price.Multiply(quantity);

            var phrase = quantity == 1
                ? MerchantDialoguePack.MerchantPhrases.OfferSellingSingleItem
                : MerchantDialoguePack.MerchantPhrases.OfferSelling;
            
            string currencyString = price.ToStringWithIcon();
            
            if(quantity == 1)
                yield return _merchantDialogue.TalkPhraseAsync(phrase,null,false,currencyString);
            else
                yield return _merchantDialogue.TalkPhraseAsync(phrase,null,false,$"{quantity}",currencyString);

            _confirmMenu.Open();

            // Same frame-by-frame wait as for quantity; anything but Yes, including the menu
            // closing, counts as declining.
            while (!_confirmMenu.IsClosed && _confirmMenu.Selection == UserConfirmMenu.UserSelection.None)
                yield return null;

            if (_confirmMenu.IsClosed || _confirmMenu.Selection != UserConfirmMenu.UserSelection.Yes)
            {
                _confirmMenu.Close();

                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.ItIsaShame,LastFocus);

                slot.MakeCursorSelected(false);
                _userInputDelay.Apply(this, _userInputDelayTime);
                yield break;
            }

            _confirmMenu.Close();

            // The report is kept so its outcome can be handled after the view is rebuilt and
            // refreshed, which makes slots and stock counts reflect the sale first.
            var transactionReport = _salesTransaction.TryTransaction(location, quantity);

            RebuildView();
            RefreshView();

            // Stock is read again for the same location; when some remains, the slot's cursor is
            // selected while the outcome phrase plays.
            var remainStockCount = _itemDataBase.GetStock(MerchandisePattern.UserCanSell, location);
            
            if (remainStockCount > 0) slot.MakeCursorSelected(true);

            if (transactionReport.IsSucceed)
            {
                yield return _merchantDialogue.TalkPhraseAsync(
                    MerchantDialoguePack.MerchantPhrases.ThanksWannaSellSomethingelse);

                Debug.Log($"유저가 상인에게 {item.name} 아이템을 {quantity}개 판매하였습니다.");

                // Selling an item in the "Candy" category adds the sold quantity to the score of
                // the task at INDEXOF_POTION_USAGE_COUNT_TASK, in the encyclopedia entry named
                // after the item definition, when such an entry exists.
                if (item.Category.Equals(InventorySystemManager.GetItemCategory("Candy")))
                {
                    var task = Encyclopedia.GetTaskData(item.ItemDefinition.name);
                    if (task != null)
                    {
                        task.Tasks[INDEXOF_POTION_USAGE_COUNT_TASK].AddScore(quantity);
                    }
                }
            }
            else
            {
                Debug.Log($"아이템 판매에 실패했습니다. {transactionReport.FailReason}");

                // Only a purchase-limit failure gets a merchant phrase; other failures are only
                // logged.
                if (transactionReport.FailReason == GeneralTransaction.FailReason.PurchaseLimit)
                    yield return _merchantDialogue.TalkPhraseAsync(
                        MerchantDialoguePack.MerchantPhrases.PurchaseLimit, LastFocus);
            }

            // Whatever the outcome, the cursor mode is reset, the delay is re-armed, and UI
            // selection returns to the last focused slot.
            slot.MakeCursorSelected(false);
            _userInputDelay.Apply(this, _userInputDelayTime);
            NavigateToLastFocus();
        }


        /// <summary>
        /// The panel does no per-frame or focus-change work for its navigation group.
        /// </summary>
        void INavigationalUiGroup.UpdateNavigationalUiGroup(float deltaTime)
        {
        }

        void INavigationalUiGroup.OnAcquireNavigationFocus()
        {
        }

        void INavigationalUiGroup.OnLooseNavigationFocus()
        {
        }

        void NavigateToLastFocus()
        {
            EventSystem.current.SetSelectedGameObject(LastFocus.gameObject);
        }
        
    }
}
