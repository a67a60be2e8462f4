/*
 * Drives the store's purchase screen by filling a scroll list of ItemSlot objects from the store
 * database's purchasable catalog. It tracks the last focused and selected slot and walks the
 * player through a stock check, quantity choice, price confirmation and the transaction. Setup
 * must run before RebuildView or Open, since both read the database, dialogue and currency tab it
 * stores. RebuildView reuses child slots in order, creates more when needed and destroys
 * leftovers, and RefreshView then redraws each slot and the info panel for the focused one. A slot
 * submit reaches OnCertainSlotSelected, which starts UserPurchaseFlow; after the attempt the list
 * is rebuilt and focus is restored by index.
 */
using Opsive.UltimateInventorySystem.Core.AttributeSystem;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Commerce;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex
{
    public class ItemPurchasePanel : MonoBehaviour, IRetractableUI, IUiIdentifier, INavigationalUiGroup
    {
        [Header("구매 가능한 아이템 슬롯에 관한 설정입니다.")]
        [SerializeField] RectTransform _contentsPivot;

        [Header("프리팹을 연결해야합니다.")]
        [SerializeField] ItemSlot _itemSlotPrefab;

        [Header("아이템 슬롯들의 수직방향 Navigation을 이 객체를 통해 설정합니다.")]
        [SerializeField] VerticalNavigationAutoConfigure _navigationConfigure;
        [SerializeField] ScrollRect _scrollRect;

        [Header("수량 선택과 유저의 최종 확인")]
        [SerializeField] QuantitySelectResponse _quantitySelector;
        [SerializeField] UserConfirmMenu _userConfirmMenu;

        [SerializeField] UnityEvent OnSlotFocused;
        [SerializeField] UnityEvent OnSlotSelected;

        [Header("선택한 아이템의 정보를 표시해줄 UI요소")]
        [SerializeField] ItemInfoUIView _itemInfoPanel;

        [Header("UI 요소가 한프레임 뒤에 지워져도 안전하도록 이 객체를 통해 제거합니다.")]
        [SerializeField] SafeDestroy _safeDestory;

        /// <summary>
        /// Raised when a slot reports cancel while the input delay is not running.
        /// </summary>
        [SerializeField] UnityEvent _cancelEvent = new();

        [SerializeField] Selectable _emptyListIndicator;

        /// <summary>
        /// Activated on Open and deactivated on Close, together with the currency tab.
        /// </summary>
        [SerializeField] TalviNex.UI.Core.UVMP.Components.Context.PassiveInputContextUIView _passiveInputContextUIView;

        public string UiIdentifier => "StoreUI_PurchasePanel";

        /// <summary>
        /// With no slots under the content pivot, navigation lands on the empty-list indicator
        /// instead of a slot.
        /// </summary>
        public Selectable FirstSelection
        {
            get
            {
                var existingItemSlots = GetExistingItemSlots();

                if (existingItemSlots == null || !existingItemSlots.Any())
                {
                    return _emptyListIndicator;
                }

                return existingItemSlots.ElementAt(0).GetComponent<Selectable>();
            }
        }

        /// <summary>
        /// Falls back to FirstSelection when there are no slots, which then resolves to the
        /// empty-list indicator.
        /// </summary>
        public Selectable LastSelection
        {
            get
            {
                var existingItemSlots = GetExistingItemSlots();

                if (existingItemSlots == null || !existingItemSlots.Any())
                {
                    return FirstSelection;
                }

                // The stored index is a slot index, kept within the current slot count.
                return existingItemSlots.ElementAt(Mathf.Clamp(_lastestSelectionIndex, 0, existingItemSlots.Count() - 1)).GetComponent<Selectable>();
            }
        }
        /// <summary>
        /// Clamps the stored focus index into the current slot range. If the list shrank from 5
        /// slots to 3, an index of 4 picks the third slot, and a -1 from IndexOf picks the first.
        /// </summary>
        public Selectable LastFocus
        {
            get
            {
                var existingItemSlots = GetExistingItemSlots();

                if (existingItemSlots == null || !existingItemSlots.Any())
                {
                    return FirstSelection;
                }

                return existingItemSlots.ElementAt(Mathf.Clamp(_lastestFocusIndex, 0, existingItemSlots.Count() - 1)).GetComponent<Selectable>();
            }
        }

        /// <summary>
        /// References handed in by Setup; none of them are set before Setup runs.
        /// </summary>
        IStoreItemDataBase _itemDataBase;
        GeneralTransaction _transaction;
        MerchantDialogue _merchantDialogue;
        CurrencyTab _currencyTab;
        Player _player;
        /// <summary>
        /// Indexes into the ItemSlot children of _contentsPivot in sibling order; Setup and Close
        /// reset them to 0, and they are clamped when read.
        /// </summary>
        int _lastestFocusIndex, _lastestSelectionIndex;
        CurrencyAlias _primaryCurrency;

        public void Setup(IStoreItemDataBase itemDataBase, Player player, GeneralTransaction transaction, MerchantDialogue merchantDialogue, CurrencyTab currencyTab, CurrencyAlias primaryCurrency)
        {
            _itemDataBase = itemDataBase;
            _transaction = transaction;
            _merchantDialogue = merchantDialogue;
            _currencyTab = currencyTab;
            _player = player;
            _primaryCurrency = primaryCurrency;

            _lastestFocusIndex = 0;
            _lastestSelectionIndex = 0;
        }

        /// <summary>
        /// Only entries in the Empty state are skipped, so the slots stay packed with no gaps.
        /// Example: 4 existing slots and 2 non-empty entries reuse slots 0 and 1 and destroy slots
        /// 2 and 3, while 2 existing slots and 5 entries reuse both and instantiate 3 more.
        /// </summary>
        public void RebuildView()
        {
            var itemSlots = GetExistingItemSlots().ToList();
            var catalogItems = _itemDataBase.GetCatalogSlots(MerchandisePattern.UserCanPurchase);

            int maxSlot = itemSlots.Count;
            int slotCompleteCount = 0;

            foreach (var catalogItem in catalogItems)
            {
                if (catalogItem.State == ItemCatalogSlot.SlotState.Empty)
                {
                    continue;
                }

                ItemSlot currentSlot = null;

                if (slotCompleteCount < maxSlot)
                {
                    currentSlot = itemSlots[slotCompleteCount];
                    slotCompleteCount++;
                }
                else
                {
                    currentSlot = GetOrCreateItemSlot();
                }

                // Release clears the slot's old item and listeners before Setup fills it again,
                // and removing each handler before adding it keeps it subscribed once.
                currentSlot.Release();
                currentSlot.Setup(catalogItem.ItemInfo, _itemDataBase);
                currentSlot.OnFocused -= OnCertainSlotFocused;
                currentSlot.OnFocused += OnCertainSlotFocused;
                currentSlot.OnSelected -= OnCertainSlotSelected;
                currentSlot.OnSelected += OnCertainSlotSelected;
                currentSlot.OnCanceled -= OnCertainSlotCanceled;
                currentSlot.OnCanceled += OnCertainSlotCanceled;
            }

            //나머지가 있다면 제거.
            for (int i = slotCompleteCount; i < maxSlot; i++)
            {
                // Slots past the reused count are removed through _safeDestory rather than
                // destroyed directly.
                _safeDestory.DestroyThrough(itemSlots[i].gameObject);
            }

            // Vertical navigation is reconfigured after the slot set changes, so the links follow
            // the new children.
            _navigationConfigure.AutoConfigure();
        }

        /// <summary>
        /// Reads the slots left by RebuildView; when there are none, the empty-list indicator is
        /// shown and given the selection.
        /// </summary>
        public void RefreshView()
        {
            CloseItemInfoPanel();

            var itemSlots = GetExistingItemSlots().ToArray();

            int maxSlot = itemSlots.Length;

            _emptyListIndicator.gameObject.SetActive(maxSlot <= 0);

            if (maxSlot <= 0)
            {
                EventSystem.current.SetSelectedGameObject(_emptyListIndicator.gameObject);
            }

            foreach (var itemSlot in itemSlots)
            {
                itemSlot.RefreshView();

                // LastFocus is evaluated again for each slot, and only the slot at the remembered
                // focus index refreshes the info panel.
                if (LastFocus != null && LastFocus.gameObject == itemSlot.gameObject)
                {
                    RefreshItemInfoPanel(itemSlot);
                }
            }

            _currencyTab.RefreshView();
        }
        
        public bool IsOpened => gameObject.activeSelf;

        /// <summary>
        /// _isOpening stays true until the greeting phrase ends and the input delay is armed, so
        /// OnCertainSlotSelected ignores submits in that time. The object is activated before
        /// StartCoroutine because Unity cannot start a coroutine on an inactive object.
        /// </summary>
        public void Open()
        {
            if (IsOpened)
            {
                return;
            }

            _isOpening = true;

            _currencyTab.Open();
            gameObject.SetActive(true);
            _passiveInputContextUIView.Activate();

            StartCoroutine(LogicCo());

            IEnumerator LogicCo()
            {
                // 잠시동안 입력이 무시되도록 설정합니다.
                _itemInfoPanel.SetContent(null);

                _merchantDialogue.ClearDialogue();

                // A normalized vertical position of 1 puts the list back at the top.
                _scrollRect.verticalNormalizedPosition = 1;

                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.PurchasingStarted, FirstSelection);

                // Arms the input delay for the dialogue controller's response delay, or for 0.5
                // seconds when no DialogueController instance exists.
                _userInputDelay.Apply(this, _userInputDelayTime);

                _isOpening = false;
            }
        }
        
        /// <summary>
        /// Both indexes are reset, so the next opening starts focus and selection at the first
        /// slot.
        /// </summary>
        public void Close()
        {
            if (!IsOpened)
            {
                return;
            }

            _currencyTab.Close();
            gameObject.SetActive(false);
            _passiveInputContextUIView.Deactivate();

            _lastestFocusIndex = 0;
            _lastestSelectionIndex = 0;
        }

        /// <summary>
        /// New slots are parented to _contentsPivot so the next GetExistingItemSlots scan finds
        /// them.
        /// </summary>
        ItemSlot GetOrCreateItemSlot()
        {
            var item = GameObject.Instantiate(_itemSlotPrefab, _contentsPivot);
            item.Release();

            return item;
        }

        /// <summary>
        /// Lazily scans direct children in sibling order and skips any without an ItemSlot, so
        /// indexes count slots only. Callers that index it more than once copy it with ToList or
        /// ToArray first.
        /// </summary>
        IEnumerable<ItemSlot> GetExistingItemSlots()
        {
            int childCount = _contentsPivot.childCount;

            for (int i = 0; i < childCount; i++)
            {
                var itemSlot = _contentsPivot.GetChild(i).GetComponent<ItemSlot>();

                if (itemSlot == null)
                {
                    continue;
                }

                yield return itemSlot;
            }
        }

        #region 채워진 정보를 통한 UI Refresh
        /// <summary>
        /// Price and stock come from the store database for the slot's item, and the price is cast
        /// to CurrencyAmount for display; an empty slot closes the panel instead.
        /// </summary>
        void RefreshItemInfoPanel(ItemSlot itemSlot)
        {
            if (itemSlot.IsEmpty)
            {
                CloseItemInfoPanel();
                return;
            }

            var price = _itemDataBase.GetPrice(MerchandisePattern.UserCanPurchase, itemSlot.AllocatedItem);
            int itemAmount = itemSlot.AllocatedItemAmount;

            _itemInfoPanel.SetContentWithPrice(itemSlot.AllocatedItem.ItemDefinition, (CurrencyAmount)price, itemAmount, _primaryCurrency);
        }

        void CloseItemInfoPanel()
        {
            _itemInfoPanel.SetContent(null);
        }
        #endregion

        #region 이벤트에서 호출되는 콜백 메쏘드
        /// <summary>
        /// IndexOf returns -1 when the slot is no longer a child, and LastFocus later clamps that
        /// to the first slot.
        /// </summary>
        void OnCertainSlotFocused(ItemSlot focusedSlot)
        {
            // The slot index is kept so focus can be restored after the list is rebuilt.
            _lastestFocusIndex = GetExistingItemSlots().ToList().IndexOf(focusedSlot);
            RefreshItemInfoPanel(focusedSlot);
            MoveScrollToLastFocus();

            OnSlotFocused.Invoke();
        }

        /// <summary>
        /// Read again on each use, so a change to the controller's response delay applies at the
        /// next arming.
        /// </summary>
        static float _userInputDelayTime => DialogueController.Instance != null ? DialogueController.Instance.ResponseInputDelay : 0.5f;

        /// <summary>
        /// Ignores submits while the input delay runs or while Open is still greeting. The
        /// selection index and OnSlotSelected are updated before the emptiness and location checks,
        /// so even a rejected submit changes them.
        /// </summary>
        void OnCertainSlotSelected(ItemSlot selectedSlot)
        {
            if (_userInputDelay || _isOpening)
            {
                return;
            }

            _lastestSelectionIndex = GetExistingItemSlots().ToList().IndexOf(selectedSlot);
            OnSlotSelected.Invoke();

            //2차 문지방 : 배정된 아이템이 존재하는가?
            if (selectedSlot.IsEmpty)
            {
                Debug.Log("비어있는 슬롯을 선택하였습니다. 거래할 아이템을 특정할 수 없습니다.");

                return;
            }

            //3차 문지방 : 배정된 아이템이 정상적으로 유효한가?
            if (!selectedSlot.ItemLocation.IsValid())
            {
                Debug.Log("거래자 간에 주고받을 아이템의 위치가 명확하지 않습니다. 거래를 수행하지 않습니다.");

                return;
            }

            StartCoroutine(UserPurchaseFlow(selectedSlot));
        }

        /// <summary>
        /// Cancel is blocked only by the input delay, not by _isOpening.
        /// </summary>
        void OnCertainSlotCanceled()
        {
            if (_userInputDelay)
            {
                return;
            }

            _cancelEvent.Invoke();
        }
        #endregion

        /// <summary>
        /// Runs as a coroutine across several dialogue phrases and menus. Each exit after a
        /// merchant reply arms the input delay again, while the early location and item checks
        /// leave without a reply.
        /// </summary>
        IEnumerator UserPurchaseFlow(ItemSlot selectedSlot)
        {
            var itemLocation = selectedSlot.ItemLocation;

            if (!itemLocation.IsValid())
            {
                Debug.Log("선택한 슬롯에 배정된 ItemLocation이 유효하지 않습니다. 비어있는 슬롯은 작동을 막아야하는데 오류로인해 막아지지 않는 것으로 보입니다.");
                yield break;
            }

            var itemToBuy = itemLocation.GetItem();

            if (itemToBuy == null)
            {
                Debug.Log("선택한 ItemSlot에 배정된 Item이 없습니다.");
                yield break;
            }

            if (!itemLocation.IsValid())
            {
                Debug.LogError("선택한 ItemLocation이 유효하지않습니다.");
                yield break;
            }

            //reqs1
            //재고가 없을 시
            int itemStock = _itemDataBase.GetStock(MerchandisePattern.UserCanPurchase, selectedSlot.ItemLocation);

            if (itemStock <= 0)
            {
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.NotHaveAnyStock, LastFocus);
                Debug.Log("재고가 없습니다.");
                _userInputDelay.Apply(this, _userInputDelayTime);
                yield break;
            }

            int quantityToBuy = 1;

            // The quantity selector opens only for a stock of 2 or more; with exactly 1 the
            // quantity stays 1 and nothing is asked.
            if (itemStock >= 2)
            {
                // 몇개 살건지 질문.
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.HowManyItemsDoYouWannaBuy);
                _quantitySelector.SetRange(itemStock);
                _quantitySelector.Quantity = 1;
                _quantitySelector.Open();

                // Waits frame by frame until the selector closes or the user makes a choice.
                while (!_quantitySelector.IsClosed && _quantitySelector.Selection == QuantitySelectResponse.UserSelection.NotSelectedYet)
                {
                    yield return null;
                }

                // Closing the selector without a Confirm counts as a cancel, and the range is
                // reset to 1 before closing.
                if (_quantitySelector.IsClosed || _quantitySelector.Selection != QuantitySelectResponse.UserSelection.Confirm)
                {
                    _quantitySelector.SetRange(1);
                    _quantitySelector.Close();
                    yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.ItIsaShame, LastFocus);
                    Debug.Log("수량 선택을 취소하였습니다.");
                    _userInputDelay.Apply(this, _userInputDelayTime);
                    yield break;
                }

                // The chosen quantity is clamped into 1..stock again, so a selector value of 0 or
                // 9 with a stock of 5 becomes 1 or 5.
                quantityToBuy = Mathf.Clamp(_quantitySelector.Quantity, 1, itemStock);
                _quantitySelector.Close();
            }

            //reqs3
            //userCheck
            var price = _itemDataBase.GetPrice(MerchandisePattern.UserCanPurchase, itemToBuy);
            // The unit price is multiplied by the quantity, so a unit price of 30 bought 3 times
            // is offered and logged as 90.
            price = price.Multiply(quantityToBuy);

            if (quantityToBuy == 1)
            {
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.OfferPurchasingSingleItem, null, false, price.ToStringWithIcon());
            }
            else
            {
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.OfferPurchasing, null, false, $"{quantityToBuy}", price.ToStringWithIcon());
            }

            _userConfirmMenu.Open();

            while (!_userConfirmMenu.IsClosed && _userConfirmMenu.Selection == UserConfirmMenu.UserSelection.None)
            {
                yield return null;
            }

            // Any outcome but Yes, including the menu closing, cancels, and the quantity selector
            // is reset and closed as well.
            if (_userConfirmMenu.IsClosed || _userConfirmMenu.Selection != UserConfirmMenu.UserSelection.Yes)
            {
                _quantitySelector.SetRange(1);
                _quantitySelector.Close();
                _userConfirmMenu.Close();
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.ItIsaShame, LastFocus);
                Debug.Log("구매 최종 확인을 취소하였습니다.");
                _userInputDelay.Apply(this, _userInputDelayTime);
                yield break;
            }

            _userConfirmMenu.Close();
            //User가 진짜 살 결심을 배.

            //reqs2
            //공간이 없을 시
            Debug.Log($"유저가 구매를 최종 확정하였습니다. {itemToBuy.name} 아이템 {quantityToBuy}개 구매를 시도합니다.");

            // The list is rebuilt and refreshed before the report is read, so the slots and shown
            // stock match the state after the attempt, whether it succeeded or failed.
            var report = _transaction.TryTransaction(itemLocation, quantityToBuy);

            RebuildView();
            RefreshView();

            if (report.IsSucceed)
            {
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.ThanksWannaBuySomethingelse);

                // Logs the total price, not the unit price, together with the quantity and the
                // currency name.
                LogManager.Write(new Log_ItemTransaction("Buy", price.Amount, itemToBuy.name, itemToBuy.Category.name, quantityToBuy, price.Currency.name));
            }
            else if (report.FailReason == GeneralTransaction.FailReason.CurrencyIssue)
            {
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.LackOfMoney);

                Debug.Log($"유저의 구매 시도가 재화 부족 혹은 재화 취급 문제로 취소되었습니다.");
            }
            else if (report.FailReason == GeneralTransaction.FailReason.InventoryIssue)
            {
                yield return _merchantDialogue.TalkPhraseAsync(MerchantDialoguePack.MerchantPhrases.NotEnoughInventorySpace);

                Debug.Log($"유저의 구매 시도가 인벤토리 부족으로 취소되었습니다.");
            }
            else
            {
                Debug.Log($"유저의 구매 시도가 기타 사유로 취소되었습니다. 사유는 다음과 같습니다. {report.FailReason}");
            }

            _userInputDelay.Apply(this, _userInputDelayTime);

            // Focus returns to the remembered index; if the list got shorter, the clamp in
            // LastFocus picks the last remaining slot.
            NavigateToLastFocus();
        }

        /// <summary>
        /// The navigation group callbacks do nothing in this panel.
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

        /// <summary>
        /// With no slots, LastFocus resolves to the empty-list indicator, which then receives the
        /// selection.
        /// </summary>
        void NavigateToLastFocus()
        {
            EventSystem.current.SetSelectedGameObject(LastFocus.gameObject);
            MoveScrollToLastFocus();
        }

        /// <summary>
        /// Centres the scroll view vertically on the remembered slot when it exists.
        /// </summary>
        void MoveScrollToLastFocus()
        {
            if (LastFocus != null)
            {
                _scrollRect.ScrollToCenter(LastFocus.transform as RectTransform, RectTransform.Axis.Vertical);
            }
        }

        /// <summary>
        /// Armed through Apply and tested as a bool by the select and cancel handlers and by no
        /// other check.
        /// </summary>
        readonly DelayForSeconds _userInputDelay = new();
        /// <summary>
        /// True from Open until the greeting coroutine finishes.
        /// </summary>
        bool _isOpening;
    }
}
