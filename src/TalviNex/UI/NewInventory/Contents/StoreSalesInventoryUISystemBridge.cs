/*
 * Runs the page where the player sells items from their own inventory to a merchant. OnConnect
 * accepts only StoreSalesInventoryPageOptions, pauses the game and builds a MerchantDialogue.
 * OnLayoutChanged rebuilds the presenters, greets the player and returns focus to the player
 * inventory. Submitting a sellable slot starts RunSalesFlow, a coroutine that asks for a quantity,
 * offers a price, waits for confirmation and then calls the transaction callback from the options.
 * While that coroutine is stored in _salesFlowSequence, submit, cancel and the item-info toggle
 * are ignored. OnDisconnect stops the flow, undoes the pause and HUD changes, and drops the
 * options and the dialogue.
 */
using System;
using System.Collections;
using System.Linq;
using FancyScrollView;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using PixelCrushers.DialogueSystem;
using TalviNex.Commerce;
using static TalviNex.Commerce.GeneralTransaction;
using TalviNex.Core.ContentDatabase;
using TalviNex.Quest;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using CursorState = TalviNex.UI.Core.UVMP.Shared.CursorState;
using ItemCategory = Opsive.UltimateInventorySystem.Core.ItemCategory;

namespace TalviNex.UI.NewInventory.Contents
{
    public sealed class StoreSalesInventoryUISystemBridge : InventoryUISystemBridge
    {
        private const string FOLDOUT_GROUP_FAKE_DIALOGUE = "fake-dialogue";
        private const string BOX_GROUP_CONFIGURATION = "config";
        /// <summary>
        /// Index into an encyclopedia entry's Tasks list. When an item of the "Candy" category is
        /// sold, the task at this index gains a score equal to the amount sold.
        /// </summary>
        private const int ENCYCLOPEDIA_TASK_POTION_USAGE_COUNT_INDEX = 1; 

        /// <summary>
        /// Used only in the error message in OnConnect; the type check itself is a pattern match
        /// against StoreSalesInventoryPageOptions.
        /// </summary>
        public override string RequiredDataTypeName => nameof(StoreSalesInventoryPageOptions);
        /// <summary>
        /// Both the player and trading inventories share the same prompt set;
        /// _dialogueInputPromptOptions replaces it only while a sale is in progress.
        /// </summary>
        public override InventoryPageInputPromptOptions PageInputPromptOptions_PlayerInventory => _inventoryInputPromptOptions;
        public override InventoryPageInputPromptOptions PageInputPromptOptions_TradingInventory => _inventoryInputPromptOptions;

        [SerializeField] private InventoryPageInputPromptOptions _inventoryInputPromptOptions;
        [SerializeField] private InventoryPageInputPromptOptions _dialogueInputPromptOptions;
        /// <summary>
        /// This is the visible dialogue object, which is shown and hidden by toggling its
        /// GameObject. MerchantDialogue talks through the mock view, which SetupPresenters hands to
        /// this view's Initialize.
        /// </summary>
        [SerializeField] private StoreDialogue _storeDialogueView;
        [SerializeField] private StoreDialogueViewMock _storeDialogueMockView;
        /// <summary>
        /// The sales flow polls both menus with WaitUntil, reading IsClosed and Selection.
        /// </summary>
        [SerializeField] private QuantitySelectResponse _quantitySelectorView;
        [SerializeField] private UserConfirmMenu _confirmMenuView;

        private StoreSalesInventoryPageOptions _options;
        private MerchantDialogue _merchantDialogue;

        /// <summary>
        /// Non-null only while a sales flow is running. Every exit path of the flow sets it back to
        /// null, and so does OnDisconnect.
        /// </summary>
        private Coroutine _salesFlowSequence;
        /// <summary>
        /// Holds the player's own item-info preference. The sales flow forces ShowItemInfo off, and
        /// ReturnToPlayerInventory restores this value. Each layout change resets it to true.
        /// </summary>
        private bool _showItemInfo;
        /// <summary>
        /// A field initializer, so it is read once when the object is constructed. If there is no
        /// DialogueController instance at that moment, it falls back to 0.5 seconds.
        /// </summary>
        private float _dialogueInputDelayDuration = DialogueController.Instance ? DialogueController.Instance.ResponseInputDelay : .5f;
        /// <summary>
        /// The index of the slot the current sale is about, or -1 when there is none.
        /// OnAfterInventorySlotUpdated keeps that slot focused while the inventory refreshes.
        /// </summary>
        private int _conversationContextIndex;

        private CurrencyAlias _primaryCurrency => _options.PrimaryCurrency;
        private bool _isSalesFlowRunning => _salesFlowSequence != null;
        
        // Inventory Presenter Handlers
        private InventoryPresenterHandler<StoreSalesInventoryUISystemBridge> _playerInventoryHandler;

        /// <summary>
        /// Keeps the store dialogue hidden until OnLayoutChanged activates it.
        /// </summary>
        private void Awake()
        {
            _storeDialogueView.gameObject.SetActive(false);
        }
        /// <summary>
        /// On a wrong data type it only logs and returns, so _options stays unset and nothing is
        /// subscribed or paused. _options must be set before MerchantDialogue is built, because the
        /// dialogue takes its pack from the options.
        /// </summary>
        protected override void OnConnect(IUIData viewData)
        {
            if (viewData is not StoreSalesInventoryPageOptions data)
            {
                Debug.LogError($"[{nameof(StoreSalesInventoryUISystemBridge)}] 지정 된 데이터 {viewData}는 {RequiredDataTypeName} 유형이 아닙니다.");
                return;
            }
            _options = data;

            UIContext.OnToggleItemInfoPressed += Page_ToggleItemInfoPressed;
            _merchantDialogue = new(_storeDialogueMockView, _options.MerchantDialoguePack);

            // 도입부 UI 설정
            SetLayout("submit");
            UIContext.RequestHideHUD(HUDType.All);
            // Paired with the Resume call in OnDisconnect, which builds the same
            // PauseResumeExecuteInfo from this object and OwnerObjectName.
            PauseController.Pause(PauseType.Menu, new PauseResumeExecuteInfo(this, _options.OwnerObjectName));
        }
        /// <summary>
        /// A running flow is stopped first, because its coroutine uses _merchantDialogue, which is
        /// nulled below. _options is still needed for the Resume call, so it is cleared last.
        /// </summary>
        protected override void OnDisconnect()
        {
            if (_salesFlowSequence != null)
            {
                StopCoroutine(_salesFlowSequence);
                _salesFlowSequence = null;
            }

            UIContext.OnToggleItemInfoPressed -= Page_ToggleItemInfoPressed;
            _storeDialogueView.gameObject.SetActive(false);
            // UI System 상태 초기화
            UnloadPresenters();
            UIContext.RequestShowHUD(HUDType.All);
            PauseController.Resume(PauseType.Menu, new PauseResumeExecuteInfo(this, _options.OwnerObjectName));

            // 데이터 초기화
            _merchantDialogue = null;
            _options = null;
        }
        /// <summary>
        /// Runs on every layout change. Unloading before setup disposes the previous handler and
        /// unbinds the currency presenters, so they are not bound twice.
        /// </summary>
        protected override void OnLayoutChanged()
        {
            // 상태 초기화
            _conversationContextIndex = -1;

            // Presenter 셋업 (갱신 시점)
            UnloadPresenters();
            SetupPresenters();

            // 인벤토리 기본 뷰 준비
            _quantitySelectorView.Close();
            _confirmMenuView.Close();
            DialoguePanelController.SetDialoguePanel(false);
            
            _storeDialogueView.gameObject.SetActive(true);
            // 인벤토리 기본 뷰 초기화
            _storeDialogueView.SetPortrait(_options.MerchantPortraitAnimationController);
            _showItemInfo = true;

            // 판매 대화 시작
            ShowDialogue(MerchantDialoguePack.MerchantPhrases.SellingStarted);
            ReturnToPlayerInventory();
        }
        
        /// <summary>
        /// A handler is created only when a player inventory presenter exists. The null-conditional
        /// on _options passes null collections when the options are missing.
        /// </summary>
        private void SetupPresenters()
        {
            if (UIContext.PlayerInventoryPresenter is not null)
            {
                _playerInventoryHandler = new PlayerInventoryHandler(this, UIContext.PlayerInventoryPresenter);
                _playerInventoryHandler.BindItemCollection(_options?.PlayerInventoryItemCollection);                
            }

            BindToAllPlayerCurrencyPresenters(_options?.PlayerCurrencyCollection);

            _storeDialogueView.Initialize(_storeDialogueMockView, true);
        }
        /// <summary>
        /// Disposes and forgets the handler. When none exists, the null-conditional skips Dispose,
        /// so this can run before the first setup.
        /// </summary>
        private void UnloadPresenters()
        {
            _playerInventoryHandler?.Dispose();
            _playerInventoryHandler = null;
            
            UnbindAllPlayerCurrencyPresenters();
        }
        
        // 아이템에 대한 데이터 조회 메서드
        private int GetStock(ItemStack model) => _options?.OnGetStock(model) ?? 0;
        /// <summary>
        /// These lookups delegate to callbacks on _options. With null options they fall back to 0
        /// stock, Price.NotAvailable, not sellable, or TransactionReport.INVALID. TryTransaction
        /// wraps the stack and amount in an ItemInfo.
        /// </summary>
        private Price GetPrice(ItemStack model) => _options?.OnGetPrice(model) ?? Price.NotAvailable;
        private bool IsSellable(ItemStack model) => _options?.OnPredicateAvailableItem(InventoryPageOptions.InventoryType.PlayerInventory, model) ?? false;
        private TransactionReport TryTransaction(ItemStack model, int amount) => _options?.OnTryTransaction(new ItemInfo(amount, model)) ?? TransactionReport.INVALID;
        
        /// <summary>
        /// Starts a coroutine and does not wait for it: it clears the dialogue, types the phrase,
        /// then waits the input delay. Unlike the flow's own ShowDialogueCoroutine, it neither ends
        /// a sale nor returns to the inventory. For that reason it is used for the greeting and for
        /// refusing unsellable items.
        /// </summary>
        private void ShowDialogue(MerchantDialoguePack.MerchantPhrases phrases)
        {
            StartCoroutine(ShowDialogueCoroutine());

            IEnumerator ShowDialogueCoroutine()
            {
                _merchantDialogue.ClearDialogue();
                yield return _merchantDialogue.TalkPhraseWithoutFocusAsync(phrases, false);
                yield return new WaitForSeconds(_dialogueInputDelayDuration);
            }
        }
        /// <summary>
        /// An unsellable stack gets a refusal line and no flow. Otherwise item info is hidden, the
        /// dialogue prompts take over, and the selected slot becomes the conversation context.
        /// Stock is read once here and captured by the coroutine, so the quantity range is fixed
        /// when the sale starts.
        /// </summary>
        private void RunSalesFlow(ItemStack targetStack)
        {
            if (!IsSellable(targetStack))
            {
                ShowDialogue(MerchantDialoguePack.MerchantPhrases.IaintBuyThatOne);
                return;
            }

            UIContext.ShowItemInfo = false;
            UIContext.SetInputPrompts(_dialogueInputPromptOptions);
            _conversationContextIndex = _playerInventoryHandler.SelectedIndex;
            
            var itemStockCount = GetStock(targetStack);
            if (_salesFlowSequence != null)
                StopCoroutine(_salesFlowSequence);
            _salesFlowSequence = StartCoroutine(RunSalesFlowCoroutine());
            
            // Local Methods
            IEnumerator RunSalesFlowCoroutine()
            {
                var amountToSell = 1;

                // 판매 수량 물어보기
                if (itemStockCount >= 2)
                {
                    yield return _merchantDialogue.TalkPhraseWithoutFocusAsync(MerchantDialoguePack.MerchantPhrases.HowManyItemsDoYouWannaSell);
                    _quantitySelectorView.SetRange(1, itemStockCount);
                    _quantitySelectorView.Quantity = 1;
                    _quantitySelectorView.Open();

                    yield return new WaitUntil(() => _quantitySelectorView.IsClosed || _quantitySelectorView.Selection != QuantitySelectResponse.UserSelection.NotSelectedYet);
                    // Any result other than Confirm, including a closed selector, ends the sale
                    // with the ItIsaShame line. That line's coroutine also clears the flow and
                    // returns to the inventory.
                    if (_quantitySelectorView.IsClosed || _quantitySelectorView.Selection != QuantitySelectResponse.UserSelection.Confirm)
                    {
                        _quantitySelectorView.Close();
                        yield return ShowDialogueCoroutine(MerchantDialoguePack.MerchantPhrases.ItIsaShame);
                        yield break;
                    }

                    amountToSell = _quantitySelectorView.Quantity;
                    _quantitySelectorView.Close();
                }

                // 구매 확인 받기
                var price = GetPrice(targetStack);
                // The offered and logged price is the unit price from GetPrice, scaled with
                // Price.Multiply by the chosen amount.
                price = price.Multiply(amountToSell);
                
                // An amount of 1 uses the single-item phrase with only the price. Any other amount
                // uses the phrase that also takes the count.
                var offerDialogue = amountToSell switch
                {
                    1 => _merchantDialogue.TalkPhraseWithoutFocusAsync(
                        MerchantDialoguePack.MerchantPhrases.OfferSellingSingleItem,
                        false,
                        price.ToStringWithIcon()
                    ),
                    _ => _merchantDialogue.TalkPhraseWithoutFocusAsync(
                        MerchantDialoguePack.MerchantPhrases.OfferSelling,
                        false,
                        amountToSell.ToString(),
                        price.ToStringWithIcon()
                    )
                };

                // The menu is opened before waiting on the offer dialogue. Its selection is polled
                // only after that dialogue finishes.
                _confirmMenuView.Open();
                yield return offerDialogue;
                yield return new WaitUntil(() => _confirmMenuView.IsClosed || _confirmMenuView.Selection != UserConfirmMenu.UserSelection.None);
                if (_confirmMenuView.IsClosed || _confirmMenuView.Selection != UserConfirmMenu.UserSelection.Yes)
                {
                    _confirmMenuView.Close();
                    yield return ShowDialogueCoroutine(MerchantDialoguePack.MerchantPhrases.ItIsaShame);
                    yield break;
                }
                _confirmMenuView.Close();

                // 판매 시도
                var targetItemName = targetStack.Item.ItemDefinition.name;
                var targetItemCategory = targetStack.Item.Category;
                var report = TryTransaction(targetStack, amountToSell);
                if (report.IsSucceed)
                {
                    // This line also clears _salesFlowSequence and returns to the inventory. The
                    // logging and the task score below run after that.
                    yield return ShowDialogueCoroutine(MerchantDialoguePack.MerchantPhrases.ThanksWannaSellSomethingelse);
                    
                    // 판매 성공 및 로그 기록
                    LogSales(targetItemName, amountToSell, price, targetItemCategory);
                    // 포션 사용 횟수 과제 점수 증가
                    if (targetItemCategory.Equals(InventorySystemManager.GetItemCategory("Candy")))
                    {
                        // Task data is looked up by the item definition's name. Items with no
                        // entry skip the score update.
                        var potionTaskData = TalviNex.Encyclopedia.GetTaskData(targetItemName);
                        if (potionTaskData != null)
                        {
                            var task = potionTaskData.Tasks[ENCYCLOPEDIA_TASK_POTION_USAGE_COUNT_INDEX];
                            task.AddScore(amountToSell);
                        }
                    }
                    yield break;
                }

                // Any failure other than PurchaseLimit shows no phrase; the sale still ends and the
                // inventory view comes back.
                Debug.Log($"[{nameof(StoreSalesInventoryUISystemBridge)}] 아이템 판매에 실패했습니다. {report.FailReason}");
                if (report.FailReason is FailReason.PurchaseLimit)
                {
                    yield return ShowDialogueCoroutine(MerchantDialoguePack.MerchantPhrases.PurchaseLimit);
                }
                else
                {
                    _salesFlowSequence = null;
                    ReturnToPlayerInventory();
                }
            }
            // Every way out of the sales flow except the non-PurchaseLimit failure ends here.
            // After the phrase and the input delay, it clears _salesFlowSequence and returns to
            // the inventory, which unblocks input again.
            IEnumerator ShowDialogueCoroutine(MerchantDialoguePack.MerchantPhrases phrases)
            {
                _merchantDialogue.ClearDialogue();
                yield return _merchantDialogue.TalkPhraseWithoutFocusAsync(phrases, false);
                yield return new WaitForSeconds(_dialogueInputDelayDuration);
                // 판매 대화 종료
                _salesFlowSequence = null;
                ReturnToPlayerInventory();
            }
            // Writes a "Sell" transaction log entry. price.Amount is already the total for the
            // whole quantity.
            static void LogSales(string targetItemName, int quantityToSell, Price price, ItemCategory targetItemCategory)
            {
                Debug.Log($"[{nameof(StoreSalesInventoryUISystemBridge)}] 유저가 상인에게 " +
                          $"{string.Format("{0} 아이템을 {1}개 판매하였습니다.", targetItemName, quantityToSell)}");
                LogManager.Write(new Log_ItemTransaction("Sell", price.Amount, targetItemName, targetItemCategory.name, quantityToSell, price.Currency.name));
            }
        }
        /// <summary>
        /// Undoes the flow's UI changes: it restores the item-info preference and clears the
        /// context slot. The refresh lets OnAfterInventorySlotUpdated redraw the stock counts and
        /// focus.
        /// </summary>
        private void ReturnToPlayerInventory()
        {
            UIContext.ShowItemInfo = _showItemInfo;
            _conversationContextIndex = -1;
            SelectInventory(UIContext.PlayerInventoryPresenter);
            (UIContext.PlayerInventoryPresenter).ItemSlotsPresenter.Refresh();
        }
        /// <summary>
        /// Ignored during a sale because the flow keeps item info hidden. A toggle here would
        /// otherwise be overwritten by ReturnToPlayerInventory.
        /// </summary>
        private void Page_ToggleItemInfoPressed()
        {
            if (_isSalesFlowRunning) return;
            
            _showItemInfo = !_showItemInfo;
            UIContext.ShowItemInfo = _showItemInfo;
        }

        /// <summary>
        /// A nested class, so it reaches the bridge's private lookups and state through
        /// SystemBridge.
        /// </summary>
        public class PlayerInventoryHandler : PlayerInventoryPresenterHandler<StoreSalesInventoryUISystemBridge>
        {
            public PlayerInventoryHandler(StoreSalesInventoryUISystemBridge context,
                IInventoryPresenter presenter) : base(context, presenter)
            {
                DisplayWishIcon = true;
            }
            /// <summary>
            /// Only acts while the presenter is selected. An empty slot clears the info panel.
            /// Otherwise the panel is placed at the max corner of the container rect, with a price
            /// only for sellable items and Price.NotAvailable for the rest.
            /// </summary>
            protected override void UpdateItemInformationByIndex(int targetIndex)
            {
                if (!Presenter.IsSelected)
                    return;

                if (IsEmptySlot(targetIndex))
                {
                    UIContext.SetItemInfoContent(null);
                    return;
                }

                var selectedStack = GetItemStackByIndex(targetIndex);
                var preferredPosition = GetContainerWorldRect().max;
                UIContext.SetItemInfoPosition(preferredPosition, Vector2.left, Vector2.up);

                var itemPrice = SystemBridge.IsSellable(selectedStack)
                    ? SystemBridge.GetPrice(selectedStack)
                    : Price.NotAvailable;
                UIContext.SetItemInfoContent(
                    selectedStack?.Item?.ItemDefinition,
                    itemPrice,
                    -1,
                    SystemBridge._primaryCurrency
                );
            }
            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                UpdateItemInformationByIndex(selectedIndex);
            }
            /// <summary>
            /// Each submit on a filled slot starts RunSalesFlow, which itself shows a refusal for
            /// unsellable stacks.
            /// </summary>
            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                // 연출을 보여주는 중일 때는 입력 처리 막기.
                if (SystemBridge._isSalesFlowRunning) return;
                // 아이템이 존재하지 않는 슬롯에는 동작 X
                if (IsEmptySlot(submittedIndex)) return;

                var submittedStack = GetItemStackByIndex(submittedIndex);
                SystemBridge.RunSalesFlow(submittedStack);
            }
            /// <summary>
            /// Hold, drag and batch-move actions do nothing on this page.
            /// </summary>
            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex) { }
            /// <summary>
            /// Clears the UI selection and invokes the options' OnClose. It then waits one frame in
            /// a coroutine run on the bridge before closing the page.
            /// </summary>
            protected override void OnCancel()
            {
                // 연출을 보여주는 중일 때는 입력 처리 막기.
                if (SystemBridge._isSalesFlowRunning) return;
                
                EventSystem.current.SetSelectedGameObject(null);

                SystemBridge._options?.OnClose?.Invoke();
                SystemBridge.StartCoroutine(Corutine());

                IEnumerator Corutine()
                {
                    yield return null;
                    UIContext.ClosePage();
                }
            }
            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex) { }
            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex) { }
            /// <summary>
            /// Slot availability uses the same sellability callback as the sales flow.
            /// </summary>
            protected override bool IsItemAvailable(ItemStack predicateTarget) => SystemBridge.IsSellable(predicateTarget);
            protected override void OnBatchMove() { }
            protected override void OnMoveAllToCurrent() { }
            /// <summary>
            /// Locked slots are left as the base drew them. The conversation slot keeps focus and
            /// the Selected cursor even when it is now empty. Filled slots display GetStock for the
            /// stack in place of the stack's own amount.
            /// </summary>
            protected override void OnAfterInventorySlotUpdated(IInventoryGridItemPresenter presenter, ItemStack model)
            {
                base.OnAfterInventorySlotUpdated(presenter, model);

                if (presenter.IsLocked) return;

                if (SystemBridge._conversationContextIndex == presenter.Index)
                {
                    presenter.HasFocus = true;
                    presenter.CursorState = CursorState.Selected;
                }

                if (model == null || model.Amount == 0)
                    return;

                presenter.SetSlotAmount(
                    SystemBridge.GetStock(model)
                );
            }
        }
    }
}
