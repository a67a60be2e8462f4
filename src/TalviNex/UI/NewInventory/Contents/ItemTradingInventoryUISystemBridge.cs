/*
 * Runs a trade-delivery inventory page. The player picks stacks from their inventory to deliver,
 * and each pick is recorded per item definition in a list of slot models plus a
 * definition-to-index lookup, which the trading grid displays. The delivered score is the options'
 * initial score plus what the options' score callback returns for each model. It fills a gauge and
 * sets how many offered items a trade yields. Holding submit runs a coroutine that fills a
 * progress view and, after the hold duration, calls the options' trade callback; releasing the
 * button earlier cancels through a release-button input processor. OnConnect stores the options
 * and hooks input, OnLayoutChanged rebuilds presenters and clears deliveries, and OnDisconnect
 * unhooks everything.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using TalviNex.UI.Core.UVMP.Components.Prompt;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.NewInventory.Shared;
using UnityEngine.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.UI.NewInventory.Contents
{
    public sealed class ItemTradingInventoryUISystemBridge : InventoryUISystemBridge
    {
        private const string FOLDOUT_GROUP_BINDINGS = "bindings";

        [SerializeField]
        private InventoryPageInputPromptOptions _pageInputPromptOptions_PlayerInventory;
        [SerializeField]
        private InventoryPageInputPromptOptions _pageInputPromptOptions_TradingInventory;

        [SerializeField]
        private GaugeUIView _deliveredScoreGaugeView;

        /// <summary>
        /// The qualified color is used once the delivered score reaches the required score for at
        /// least one offered item; otherwise the disqualified color applies.
        /// </summary>
        [Header("교환 아이템 수량 라벨 색상")]
        [SerializeField]
        private Color _offerAmountLabelColor_Qualified = Color.red;
        [SerializeField]
        private Color _offerAmountLabelColor_Disqualified = Color.gray;

        [SerializeField]
        private ItemSlotUIView _offerItemSlotView;
        [SerializeField]
        private TMPro.TextMeshProUGUI _offerItemNameLabelView;
        [SerializeField]
        private TextScroller _offerItemNameScrollerView;
        [SerializeField]
        private TMPro.TextMeshProUGUI _offerAmountLabelView;
       
        [SerializeField]
        private InputPromptUIView _submitInputPromptView;
        [SerializeField]
        private HoldInputProgressUIView _submitInputProgressView;
        /// <summary>
        /// Seconds of unscaled time that submit must be held; progress shown is elapsed time
        /// divided by this value.
        /// </summary>
        [SerializeField]
        private float _submitHoldPerformDuration = 1.5f;

        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_ItemNotAvailable;
        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_NotEnoughTradingInventorySlot;
        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_NotEnoughPlayerInventorySlot;
        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_IsFullyDelivered;
        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_NothingToTrade;
        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_Failed;

        /// <summary>
        /// Set in OnConnect and set back to null in OnDisconnect; several methods dereference it
        /// with the null-forgiving operator, so they expect a connected page.
        /// </summary>
        private TradeDeliveryInventoryPageOptions? _options;

        private PlayerInventoryHandler? _playerInventoryHandler;
        private TradingInventoryHandler? _tradingInventoryHandler;

        /// <summary>
        /// Fires EndSubmit when the submit button is released, and is stepped each frame by the
        /// hold coroutine so the release can be detected during a hold.
        /// </summary>
        private PassiveInputProcessor? _cancelSubmitInputProcessor;
        /// <summary>
        /// Non-null exactly while a hold is running; _isHoldingSubmit reads this, and EndSubmit
        /// clears it.
        /// </summary>
        private Coroutine? _holdSubmitProcessSequencer;

        /// <summary>
        /// Chooses which grid ReturnToInventory selects; flipped by the toggle input and reset to
        /// false on every layout change.
        /// </summary>
        private bool _wasTradingInventoryFocused;

        /// <summary>
        /// Index in this list equals the trading grid slot index, with one model per item
        /// definition.
        /// </summary>
        private List<DeliveredItemSlotModel> _deliveredItemSlotModels = new();
        /// <summary>
        /// Maps each delivered definition to its model's index in the list above; TakeBackItem
        /// rebuilds it because removing a model shifts later indices.
        /// </summary>
        private Dictionary<ItemDefinition, int> _deliveredItemInfosLookupTable = new();

        /// <summary>
        /// Maps each source stack to the amount delivered from it; DeliverItem groups by
        /// definition, so all keys share one definition. Delivering 3 from stack A and 2 from stack
        /// B of the same item gives {A:3, B:2}, TotalAmount 5.
        /// </summary>
        private sealed class DeliveredItemSlotModel : Dictionary<ItemStack, int>
        {
            /// <summary>
            /// Read from the first entry, so an empty model has no definition.
            /// </summary>
            public ItemDefinition? ItemDefinition => this.FirstOrDefault().Key?.Item?.ItemDefinition;
            public int TotalAmount => this.Sum(pair => pair.Value);

            public ItemAmount ToItemAmount()
            {
                // Unity object truth test: a missing or destroyed definition yields
                // ItemAmount.None instead of a zero-amount entry.
                if (!ItemDefinition)
                    return ItemAmount.None;
                return new(ItemDefinition, TotalAmount);
            }
        }

        public override string RequiredDataTypeName => "TradeDeliveryInventoryPageOptions";

        public override InventoryPageInputPromptOptions? PageInputPromptOptions_PlayerInventory => _pageInputPromptOptions_PlayerInventory;
        public override InventoryPageInputPromptOptions? PageInputPromptOptions_TradingInventory => _pageInputPromptOptions_TradingInventory;
        /// <summary>
        /// Each getter resolves its localized string again on every read.
        /// </summary>
        public override string? LocalizedString_SystemMessage_SlotNotAvailable => _localizedString_SystemMessage_ItemNotAvailable?.GetLocalizedStringSafe();
        public override string? LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot => _localizedString_SystemMessage_NotEnoughPlayerInventorySlot?.GetLocalizedStringSafe();
        public override string? LocalizedString_SystemMessage_NotEnoughTradingInventorySlot => _localizedString_SystemMessage_NotEnoughTradingInventorySlot?.GetLocalizedStringSafe();
        public string? LocalizedString_SystemMessage_IsFullyDelivered => _localizedString_SystemMessage_IsFullyDelivered?.GetLocalizedStringSafe();
        public string? LocalizedString_SystemMessage_NothingToTrade => _localizedString_SystemMessage_NothingToTrade?.GetLocalizedStringSafe();
        public string? LocalizedString_SystemMessage_Failed => _localizedString_SystemMessage_Failed?.GetLocalizedStringSafe();

        private bool _isHoldingSubmit => _holdSubmitProcessSequencer is not null;

        protected override void OnConnect(IUIData viewData)
        {
            // A wrong data type logs an error and returns before any event is hooked or the layout
            // is set.
            if (viewData is not TradeDeliveryInventoryPageOptions options)
            {
                Debug.LogError($"[{nameof(ItemTradingInventoryUISystemBridge)}] 지정 된 데이터 {viewData}는 {RequiredDataTypeName} 유형이 아닙니다.");
                return;
            }

            _options = options;

            UIContext.OnToggleItemInfoPressed += Page_ToggleItemInfoPressed;
            UIContext.OnToggleTradingInventoryPressed += Page_ToggleTradingInventoryPressed;

            // Built from the submit action as a release-button processor; HookEvent starts
            // listening, and OnDisconnect disposes it.
            _cancelSubmitInputProcessor = PassiveInputProcessor.Create(UIContext.SubmitActionReference, PassiveInputType.ReleaseButton);
            _cancelSubmitInputProcessor.OnProcessed += CancelSubmitInputProcessor_Released;
            _cancelSubmitInputProcessor.HookEvent();

            SetLayout("item-trading");
        }

        /// <summary>
        /// UnloadPresenters also ends any running hold through EndSubmit, which happens before the
        /// release processor is disposed.
        /// </summary>
        protected override void OnDisconnect()
        {
            UIContext.OnToggleItemInfoPressed -= Page_ToggleItemInfoPressed;
            UIContext.OnToggleTradingInventoryPressed -= Page_ToggleTradingInventoryPressed;

            UnloadPresenters();

            _cancelSubmitInputProcessor?.Dispose();
            _cancelSubmitInputProcessor = null;

            _options = null;
        }

        /// <summary>
        /// Ignored while a context menu is open or a hold is already running, so repeated hold
        /// events do not stack coroutines.
        /// </summary>
        private void StartSubmit()
        {
            if (UIContext.ContextMenuPresenter?.IsShowing ?? false)
                return;
            if (_holdSubmitProcessSequencer is not null)
                return;

            // Resets the release processor and applies the button's current state at once, so it
            // tracks this hold from the start and not from stale state.
            _cancelSubmitInputProcessor.ResetState();
            _cancelSubmitInputProcessor.ApplyInputStateImmediately();

            // Clears the UI selection for the duration of the hold; EndSubmit reselects a grid
            // through ReturnToInventory.
            EventSystem.current.SetSelectedGameObject(null);

            _holdSubmitProcessSequencer = StartCoroutine(HoldSubmitProcessSequencer());
        }

        /// <summary>
        /// Returns without action when no trade callback is set, and shows a message when nothing
        /// was delivered. Score example: RequiredScorePerItem 100, InitialScore 30 and models
        /// scoring 250 give deliveredScore 280, so 2 offered items and a carry-over of 80.
        /// </summary>
        private void PerformTrade()
        {
            var func = _options?.OnTradePerformed;
            if (func is null)
                return;

            if (_deliveredItemSlotModels.Count == 0)
            {
                NotifySystemMessage(LocalizedString_SystemMessage_NothingToTrade);
                return;
            }

            var requiresScore = _options!.RequiredScorePerItem;
            var deliveredScore = _options!.InitialScore + _deliveredItemSlotModels.Sum(EvaluateDeliveredScore);
            var scoreCarryOver = deliveredScore % requiresScore;

            // Flattens every model into one ItemInfo per source stack, pairing the delivered
            // amount with that stack.
            ItemInfo[] deliveringItems = 
                _deliveredItemSlotModels.SelectMany(slot => slot.Select(pair => new ItemInfo(pair.Value, pair.Key)))
                    .ToArray();

            var result = func.Invoke(deliveringItems);
            switch (result)
            {
                // Stashed and Succeed both break to the clearing steps below; the other two
                // outcomes return early and keep the deliveries so the player can try again.
                case TradeDeliveryInventoryPageOptions.TradeResult.Stashed:
                    Debug.Log($"{"[ItemTradingInventoryUISystemBridge] 납품 성공 ("}{InventoryPredefinedRule.Default.GetItemName(_options.OfferingItem)})");
                    break;

                case TradeDeliveryInventoryPageOptions.TradeResult.Succeed:
                    Debug.Log($"{"[ItemTradingInventoryUISystemBridge] 납품 성공 "}{$"({InventoryPredefinedRule.Default.GetItemName(_options.OfferingItem)} {(deliveredScore / requiresScore)}개 획득)"}");
                    break;

                case TradeDeliveryInventoryPageOptions.TradeResult.NotEnoughSpaceToReceive:
                    NotifySystemMessage(LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot);
                    return;

                // Any unlisted result is handled the same as Failed.
                default:
                case TradeDeliveryInventoryPageOptions.TradeResult.Failed:
                    NotifySystemMessage(LocalizedString_SystemMessage_Failed);
                    return;
            }

            // On success the deliveries are cleared and the remainder becomes the new
            // InitialScore, so leftover score counts toward the next trade.
            _deliveredItemSlotModels.Clear();
            _deliveredItemInfosLookupTable.Clear();
            _options.InitialScore = scoreCarryOver;
            
            UpdateOfferContent();

            _playerInventoryHandler?.Refresh();
            _tradingInventoryHandler?.Refresh();

            // Only Succeed shows the popup, granting deliveredScore / requiresScore items; closing
            // it reselects a grid. Stashed only logs.
            if (result == TradeDeliveryInventoryPageOptions.TradeResult.Succeed)
            {
                ItemPopup.Show(
                    hideOtherUIs: true,
                    itemInfo: new ItemInfo(_options.OfferingItem, deliveredScore / requiresScore),
                    buttonCallback: null,
                    closedCallback: ReturnToInventory);
            }
        }

        /// <summary>
        /// Ends a hold either on early release or on coroutine completion; it does nothing when no
        /// hold is running or a context menu is open. It zeroes the progress view and returns focus
        /// to a grid.
        /// </summary>
        private void EndSubmit()
        {
            if (UIContext.ContextMenuPresenter?.IsShowing ?? false)
                return;
            if (_holdSubmitProcessSequencer is null)
                return;

            StopCoroutine(_holdSubmitProcessSequencer);
            // Clearing the field is what makes _isHoldingSubmit false again for the handlers'
            // guards.
            _holdSubmitProcessSequencer = null;

            if (_submitInputProgressView)
                _submitInputProgressView.SetProgress(0f, 0.1f, 1f);

            ReturnToInventory();
        }

        private void CancelSubmitInputProcessor_Released(PassiveInputProcessor sender)
            => EndSubmit();

        private void PerformCancel()
        {
            // Read before closing: a page that closes at once disconnects this bridge, which clears the options.
            var onCancel = _options!.OnCancel;
            UIContext.ClosePage();
            onCancel?.Invoke();
        }

        /// <summary>
        /// Full reset: presenters are rebuilt from the current UIContext, deliveries are cleared
        /// while InitialScore is kept, the offer panel is redrawn, the prompt is bound to submit,
        /// progress is zeroed, and focus goes to the player inventory.
        /// </summary>
        protected override void OnLayoutChanged()
        {
            UnloadPresenters();
            SetupPresenters();

            // Cleared after the handlers are built, and the handlers are refreshed below, so the
            // trading grid resizes to zero slots.
            _deliveredItemSlotModels.Clear();
            _deliveredItemInfosLookupTable.Clear();

            UpdateOfferContent();

            if (_submitInputPromptView)
                _submitInputPromptView.Input = UIContext.SubmitActionReference;

            if (_submitInputProgressView)
                _submitInputProgressView.SetProgress(0f, 0.1f, 1f);

            _playerInventoryHandler?.Refresh();
            _tradingInventoryHandler?.Refresh();

            _wasTradingInventoryFocused = false;
            ReturnToInventory();
        }

        /// <summary>
        /// Uses unscaledDeltaTime so a hold still completes when time scale is zero. With a
        /// duration of 1.5 at 60 frames per second it runs for about 90 frames. The same delta
        /// steps the release processor.
        /// </summary>
        private IEnumerator HoldSubmitProcessSequencer()
        {
            float time = 0;
            while (time < _submitHoldPerformDuration)
            {
                var deltaTime = UnityEngine.Time.unscaledDeltaTime;
                time += deltaTime;

                _submitInputProgressView.SetProgress(time / _submitHoldPerformDuration, 0.1f, 1f);
                _cancelSubmitInputProcessor!.UpdateState(deltaTime);

                yield return null;
            }

            // EndSubmit runs first, clearing the hold and resetting progress, and only then does
            // the trade run.
            EndSubmit();
            PerformTrade();
        }

        /// <summary>
        /// Worked example with required 100: delivered 280 gives rate 2.8, label ×2 in the
        /// qualified color, gauge primary 0.8, secondary 1 and overlay "280 / 100". Delivered 50
        /// gives ×0 in gray, primary 0.5 and secondary 0.
        /// </summary>
        private void UpdateDeliveredStateContent()
        {
            if (_options is null)
                return;

            var requiresScore = _options.RequiredScorePerItem;
            var deliveredScore = _options.InitialScore + _deliveredItemSlotModels.Sum(EvaluateDeliveredScore);
            var deliveredRatePerItem = (float)deliveredScore / requiresScore;
            bool isQualified = deliveredScore >= requiresScore;

            if (_offerAmountLabelView)
            {
                _offerAmountLabelView.color = isQualified ? _offerAmountLabelColor_Qualified : _offerAmountLabelColor_Disqualified;
                _offerAmountLabelView.text = $"×{Mathf.Floor(deliveredRatePerItem)}";
            }

            if (_deliveredScoreGaugeView)
            {
                var primaryAmount = deliveredRatePerItem % 1f;
                // An exact multiple such as 200 / 100 has a fractional part of 0; when qualified,
                // the gauge shows full instead of empty.
                if (isQualified && primaryAmount == 0f)
                    primaryAmount = 1f;

                _deliveredScoreGaugeView.PrimaryAmount = primaryAmount;
                _deliveredScoreGaugeView.SecondaryAmount = isQualified ? 1f : 0f;
                _deliveredScoreGaugeView.OverlayText = $"{deliveredScore} / {requiresScore}";
            }
        }

        /// <summary>
        /// Sums the amounts across the model's stacks and asks the options callback to score the
        /// definition and total as one ItemAmount. A model with no definition scores 0. Both score
        /// sums call this.
        /// </summary>
        private int EvaluateDeliveredScore(DeliveredItemSlotModel? deliveredItemInfos)
        {
            var definition = deliveredItemInfos?.ItemDefinition;
            int amount = deliveredItemInfos!.Values.Sum();
            if (!definition)
                return 0;

            return _options!.OnEvaluateGivingItemScore.Invoke(new(definition, amount));
        }

        private void UpdateOfferContent()
        {
            if (_offerItemSlotView)
                _offerItemSlotView.SetItem(_options?.OfferingItem, null, null);

            if (_offerItemNameLabelView)
                _offerItemNameLabelView.text = InventoryPredefinedRule.Default.GetItemName(_options?.OfferingItem);

            // The scroller is re-initialized after the name text changes so it measures the new
            // text.
            if (_offerItemNameScrollerView)
            {
                _offerItemNameScrollerView.Initialize();
                _offerItemNameScrollerView.StartScroll();
            }

            UpdateDeliveredStateContent();
        }

        /// <summary>
        /// A handler is created only when the context supplies that presenter. The player handler
        /// is bound to the player's collection, while the trading handler gets no collection and
        /// its slots come from the delivered models through Refresh.
        /// </summary>
        private void SetupPresenters()
        {
            if (UIContext.PlayerInventoryPresenter is not null)
            {
                _playerInventoryHandler = new PlayerInventoryHandler(this, UIContext.PlayerInventoryPresenter);
                _playerInventoryHandler.BindItemCollection(_options?.PlayerInventoryItemCollection);
            }

            if (UIContext.TradingInventoryPresenter is not null)
            {
                _tradingInventoryHandler = new TradingInventoryHandler(this, UIContext.TradingInventoryPresenter);
            }

            BindToAllPlayerCurrencyPresenters(_options?.PlayerCurrencyCollection);
        }

        /// <summary>
        /// Disposes and drops both handlers, unbinds currency presenters, then ends any running
        /// hold.
        /// </summary>
        private void UnloadPresenters()
        {
            _playerInventoryHandler?.Dispose();
            _tradingInventoryHandler?.Dispose();

            _playerInventoryHandler = null;
            _tradingInventoryHandler = null;

            UnbindAllPlayerCurrencyPresenters();

            EndSubmit();
        }

        private void Page_ToggleItemInfoPressed()
        {
            // Ignored while submit is held, so the toggle cannot fire during a trade hold.
            if (_cancelSubmitInputProcessor.IsPressing)
                return;

            UIContext.ShowItemInfo = !UIContext.ShowItemInfo;
        }

        /// <summary>
        /// Needs both handlers. With the flag false the trading grid is selected and the flag
        /// becomes true; the next press selects the player grid.
        /// </summary>
        private void Page_ToggleTradingInventoryPressed()
        {
            if (ContextMenuPresenter.IsShowing || _cancelSubmitInputProcessor.IsPressing)
                return;
            if (_playerInventoryHandler is null || _tradingInventoryHandler is null)
                return;

            if (_wasTradingInventoryFocused)
                _playerInventoryHandler?.Select();
            else
                _tradingInventoryHandler.Select();

            _wasTradingInventoryFocused = !_wasTradingInventoryFocused;
        }

        /// <summary>
        /// An index outside the list returns false with a null model.
        /// </summary>
        private bool TryGetDeliveredItemSlotModel(int slotIndex, out DeliveredItemSlotModel? deliveredItemSlotModel)
        {
            deliveredItemSlotModel = null;
            if (slotIndex < 0 || slotIndex >= _deliveredItemSlotModels.Count)
                return false;

            deliveredItemSlotModel = _deliveredItemSlotModels[slotIndex];
            return true;
        }

        /// <summary>
        /// A null or zero-amount stack returns false. Lookup goes by definition, so any stack of a
        /// delivered definition finds the model even if that stack itself was never delivered.
        /// </summary>
        private bool TryGetDeliveredItemSlotModel(ItemStack itemStack, out DeliveredItemSlotModel? deliveredItemSlotModel)
        {
            deliveredItemSlotModel = null;
            if (itemStack is null || itemStack.Amount is 0)
                return false;

            if (!_deliveredItemInfosLookupTable.TryGetValue(itemStack.Item.ItemDefinition, out int index))
                return false;

            return TryGetDeliveredItemSlotModel(index, out deliveredItemSlotModel);
        }

        /// <summary>
        /// True only when this exact stack is a key in its definition's model, giving the amount
        /// delivered from it.
        /// </summary>
        private bool TryGetStackDeliveredAmount(ItemStack itemStack, out int deliveredAmount)
        {
            deliveredAmount = 0;
            if (!TryGetDeliveredItemSlotModel(itemStack, out var deliveredItemSlotModel))
                return false;

            return deliveredItemSlotModel!.TryGetValue(itemStack, out deliveredAmount);
        }

        private bool IsDeliveredItem(ItemDefinition? targetItemDefinition)
        {
            // A null or destroyed definition counts as not delivered.
            return targetItemDefinition && _deliveredItemInfosLookupTable.ContainsKey(targetItemDefinition);
        }

        /// <summary>
        /// Equals the number of trading grid slots in use, one per distinct definition; the player
        /// handler caps this at 10.
        /// </summary>
        private int GetTradingStackCount()
        {
            return _deliveredItemInfosLookupTable.Count;
        }

        /// <summary>
        /// The first delivery of a definition appends a new model at the end and records its index,
        /// and later deliveries add to that model. Both grids are refreshed so the player slot
        /// shows the remaining amount and the trading grid resizes.
        /// </summary>
        private void DeliverItem(ItemStack targetStack, int amount)
        {
            var targetItemDefinition = targetStack.Item.ItemDefinition;
            DeliveredItemSlotModel targetItemSlot;

            if (!_deliveredItemInfosLookupTable.TryGetValue(targetItemDefinition, out int index))
            {
                targetItemSlot = new();
                targetItemSlot[targetStack] = 0;

                if (_deliveredItemSlotModels.Contains(targetItemSlot))
                    _deliveredItemSlotModels.Remove(targetItemSlot);

                index = _deliveredItemSlotModels.Count;
                _deliveredItemInfosLookupTable[targetItemDefinition] = index;
                _deliveredItemSlotModels.Add(targetItemSlot);
            }

            targetItemSlot = _deliveredItemSlotModels[index];
            if (!targetItemSlot.ContainsKey(targetStack))
                targetItemSlot[targetStack] = 0;
            targetItemSlot[targetStack] += amount;

            _playerInventoryHandler?.Refresh();
            _tradingInventoryHandler?.Refresh();

            UpdateDeliveredStateContent();
        }

        /// <summary>
        /// Removes amount from the model's entries in dictionary enumeration order. For {A:3, B:2},
        /// taking back 4 removes A (rest 1) and then sets B to 1. An emptied model leaves the list,
        /// and asking for more than the total throws once the entries run out.
        /// </summary>
        private void TakeBackItem(DeliveredItemSlotModel targetItemSlot, int amount)
        {
            int rest = amount;
            while (rest > 0)
            {
                // First stack first..
                var (key, stackAmount) = targetItemSlot.FirstOrDefault();
                if (key is null)
                    throw new InvalidOperationException();

                var newStackAmount = stackAmount - rest;
                if (newStackAmount > 0)
                {
                    targetItemSlot[key] = newStackAmount;
                    break;
                }
                else
                {
                    targetItemSlot.Remove(key);
                    rest -= stackAmount;

                    if (targetItemSlot.Count is 0)
                        _deliveredItemSlotModels.Remove(targetItemSlot);
                }
            }

            // Indices are reassigned contiguously in list order so each definition again points at
            // its grid slot. Only the player grid is refreshed here; the take-back callback
            // refreshes the trading grid.
            _deliveredItemInfosLookupTable.Clear();

            var slotIndex = 0;
            foreach (var slot in _deliveredItemSlotModels)
            {
                var definition = slot?.ItemDefinition;
                if (!definition)
                    continue;

                _deliveredItemInfosLookupTable[definition] = slotIndex;
                ++slotIndex;
            }

            _playerInventoryHandler?.Refresh();
            UpdateDeliveredStateContent();
        }

        private void ReturnToInventory()
        {
            if (_wasTradingInventoryFocused)
                _tradingInventoryHandler?.Select();
            else
                _playerInventoryHandler?.Select();
        }

        /// <summary>
        /// Player's grid: a tap opens the delivery menu after the checks, a hold starts the trade
        /// hold, and cancel closes the page.
        /// </summary>
        public class PlayerInventoryHandler : PlayerInventoryPresenterHandler<ItemTradingInventoryUISystemBridge>
        {
            public PlayerInventoryHandler(ItemTradingInventoryUISystemBridge context, IInventoryPresenter presenter)
                : base(context, presenter)
            {
                DisplayWishIcon = true;
            }

            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                UpdateItemInformationByIndex(selectedIndex);
            }

            /// <summary>
            /// Checks run in this order: hold or open menu, empty slot, fully delivered,
            /// availability, then the 10-definition cap. With 10 definitions delivered, a stack of
            /// an already delivered definition is still accepted.
            /// </summary>
            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                if (SystemBridge._isHoldingSubmit || SystemBridge.ContextMenuPresenter.IsShowing)
                    return;

                var itemStack = GetItemStackByIndex(submittedIndex);
                if (itemStack.Item is null)
                    return;

                if (IsStackFullyDelivered(itemStack))
                {
                    SystemBridge.NotifySystemMessage(SystemBridge.LocalizedString_SystemMessage_IsFullyDelivered);
                    return;
                }

                if (!IsItemAvailable(itemStack))
                {
                    SystemBridge.NotifySystemMessage(SystemBridge.LocalizedString_SystemMessage_SlotNotAvailable);
                    return;
                }

                if (SystemBridge.GetTradingStackCount() >= 10)
                {
                    if (!SystemBridge.IsDeliveredItem(itemStack?.Item?.ItemDefinition))
                    {
                        SystemBridge.NotifySystemMessage(SystemBridge.LocalizedString_SystemMessage_NotEnoughTradingInventorySlot);
                        return;
                    }
                }

                RequestOpenContextMenu(submittedIndex);
            }

            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
                if (SystemBridge.ContextMenuPresenter.IsShowing)
                    return;

                SystemBridge.StartSubmit();
            }

            protected override void OnCancel()
            {
                if (SystemBridge._isHoldingSubmit || SystemBridge.ContextMenuPresenter.IsShowing)
                    return;

                SystemBridge.PerformCancel();
            }

            /// <summary>
            /// Fully delivered stacks and the offered item itself are never available; after that
            /// the optional options predicate decides, and without one the stack is available.
            /// </summary>
            protected override bool IsItemAvailable(ItemStack predicateTarget)
            {
                if (IsStackFullyDelivered(predicateTarget))
                    return false;

                if (predicateTarget.Item.ItemDefinition == SystemBridge._options?.OfferingItem)
                    return false;

                var predicateFunc = SystemBridge._options?.OnPredicateAvailableItem;
                if (predicateFunc is null)
                    return true;

                return predicateFunc.Invoke(InventoryPageOptions.InventoryType.PlayerInventory, predicateTarget);
            }

            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
            }

            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
            }

            /// <summary>
            /// A stack with no delivered amount is never full. A stack of 5 with 5 delivered leaves
            /// 0 and counts as fully delivered.
            /// </summary>
            protected bool IsStackFullyDelivered(ItemStack itemStack)
            {
                if (!SystemBridge.TryGetStackDeliveredAmount(itemStack, out int deliveredAmount))
                    return false;

                return itemStack.Amount - deliveredAmount <= 0;
            }

            /// <summary>
            /// The menu maximum is stack amount minus amount already delivered, and an empty menu
            /// is returned when nothing remains. The branch tests the full amount, so a stack of 5
            /// with 4 delivered still gets the number picker, capped at 1.
            /// </summary>
            protected override IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(int index, ItemStack targetStack)
            {
                int maximumAdjustableCount = targetStack.Amount;
                if (SystemBridge.TryGetStackDeliveredAmount(targetStack!, out int deliveredAmount))
                {
                    maximumAdjustableCount -= deliveredAmount;
                    if (maximumAdjustableCount <= 0)
                        yield break;
                }

                if (targetStack.Amount > 1)
                {
                    {
                        var action = CreateMoveAction(targetStack, maximumAdjustableCount, null, true);
                        action.ShowAlwaysNumber = true;
                        yield return action;
                    }

                    yield return CreateMoveAction(targetStack, maximumAdjustableCount, SystemBridge.LocalizedString_ContextMenu_MoveAll, false);
                }
                else
                {
                    yield return CreateMoveAction(targetStack, maximumAdjustableCount, SystemBridge.LocalizedString_ContextMenu_Place, false);
                }

                yield return DefaultContextMenuCancelAction;
            }

            /// <summary>
            /// The number picker starts at 1, and the fixed actions are preset to the maximum. The
            /// callback runs the delivery through PerformDefaultContextMenuCancel with the chosen
            /// value.
            /// </summary>
            private ContextMenuAction CreateMoveAction(ItemStack targetStack, int maximumAdjustableCount, string? displayText, bool requiresNumber)
            {
                return new()
                {
                    DisplayText = displayText,
                    RequiresNumber = requiresNumber,
                    InitialValue = requiresNumber ? 1 : maximumAdjustableCount,
                    MaximumAdjustableValue = maximumAdjustableCount,
                    Callback = (sender) => PerformDefaultContextMenuCancel(() => SystemBridge.DeliverItem(targetStack, sender.AdjustedValue)),
                };
            }

            protected override void OnBatchMove()
            {
            }

            protected override void OnMoveAllToCurrent()
            {
            }

            /// <summary>
            /// Locked and empty slots keep the base appearance. Otherwise a delivered stack shows
            /// its remaining amount and is disabled at zero, so a stack of 7 with 7 delivered shows
            /// 0 and is greyed out.
            /// </summary>
            protected override void OnAfterInventorySlotUpdated(IInventoryGridItemPresenter presenter, ItemStack? model)
            {
                base.OnAfterInventorySlotUpdated(presenter, model);

                if (model is null || presenter.IsLocked)
                    return;

                if (SystemBridge.TryGetStackDeliveredAmount(model, out var amount))
                {
                    var remainingAmount = model.Amount - amount;
                    presenter.IsEnabled = remainingAmount > 0;
                    presenter.SetSlotAmount(remainingAmount);
                }
            }

            internal void Refresh()
            {
                Presenter.ItemSlotsPresenter.Refresh();
            }
        }

        /// <summary>
        /// Trading grid whose slot index equals the delivered model's list index; a tap opens the
        /// take-back menu.
        /// </summary>
        public class TradingInventoryHandler : TradingInventoryPresenterHandler<ItemTradingInventoryUISystemBridge>
        {
            public TradingInventoryHandler(ItemTradingInventoryUISystemBridge context, IInventoryPresenter presenter)
                : base(context, presenter)
            {
                DisplayWishIcon = true;
            }

            /// <summary>
            /// Updates item info only while this grid is selected. An index with no model clears
            /// the info, and otherwise the info is anchored at the container's top-left corner.
            /// </summary>
            protected override void UpdateItemInformationByIndex(int targetIndex)
            {
                if (!Presenter.IsSelected)
                    return;

                if (!SystemBridge.TryGetDeliveredItemSlotModel(targetIndex, out var presenter))
                {
                    UIContext.SetItemInfoContent(null);
                    return;
                }

                var worldRect = GetContainerWorldRect();
                UIContext.SetItemInfoPosition(new(worldRect.xMin, worldRect.yMax), Vector2.right, Vector2.one);
                UIContext.SetItemInfoContent(presenter?.ItemDefinition);
            }

            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                UpdateItemInformationByIndex(selectedIndex);
            }

            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                if (SystemBridge._isHoldingSubmit || SystemBridge.ContextMenuPresenter.IsShowing)
                    return;

                if (!SystemBridge.TryGetDeliveredItemSlotModel(submittedIndex, out var model))
                    return;

                var targetSlotRect = GetItemSlotTransformByModelIndex(submittedIndex);
                var actions = CreateTakeBackContextMenuActions(model);
                UIContext.ContextMenuPresenter.Open(targetSlotRect, actions);
                UIContext.ContextMenuPresenter.SetLastActionAsCancel();
                UIContext.SetInputPrompts(SystemBridge.PageInputPromptOptions_ContextMenu);

                // Remembers which slot the open menu belongs to before the grid is refreshed.
                _contextedCursorIndex = submittedIndex;

                Presenter.ItemSlotsPresenter.Refresh();
            }

            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
                if (SystemBridge.ContextMenuPresenter.IsShowing)
                    return;
                SystemBridge.StartSubmit();
            }

            protected override void OnCancel()
            {
                if (SystemBridge._isHoldingSubmit || SystemBridge.ContextMenuPresenter.IsShowing)
                    return;

                SystemBridge.PerformCancel();
            }

            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
            }

            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
            }

            /// <summary>
            /// The slot count follows the number of delivered models, so the grid grows and shrinks
            /// with deliveries.
            /// </summary>
            internal void Refresh()
            {
                CustomMaxSlotCount = SystemBridge._deliveredItemSlotModels.Count;
                Presenter.ItemSlotsPresenter.Refresh();
            }

            protected override void OnBatchMove()
            {
            }

            protected override void OnMoveAllToCurrent()
            {
            }

            protected override void OnAfterInventorySlotUpdated(IInventoryGridItemPresenter presenter, ItemStack? model)
            {
                base.OnAfterInventorySlotUpdated(presenter, model);

                // Every slot is unlocked first; slots without a model keep the base appearance.
                presenter.IsLocked = false;
                if (!SystemBridge.TryGetDeliveredItemSlotModel(presenter.Index, out var deliveredItemSlotModel))
                    return;

                if (DisplayWishIcon)
                {
                    var wishListRegisterManager = SystemBridge.WishListRegisterManager;
                    presenter.IsWishListed = wishListRegisterManager.IsAnyWishedIngredients(deliveredItemSlotModel!.ItemDefinition);
                }

                presenter.SetItemAmount(deliveredItemSlotModel!.ToItemAmount());
            }

            /// <summary>
            /// The take-back maximum is the model's total across all its stacks, and a single item
            /// gets only the remove action.
            /// </summary>
            private IEnumerable<ContextMenuAction> CreateTakeBackContextMenuActions(DeliveredItemSlotModel? model)
            {
                int deliveredAmount = model!.TotalAmount;
                if (deliveredAmount > 1)
                {
                    {
                        var action = CreateTakeBackAction(model!, deliveredAmount, null, true);
                        action.ShowAlwaysNumber = true;
                        yield return action;
                    }

                    yield return CreateTakeBackAction(model!, deliveredAmount, SystemBridge.LocalizedString_ContextMenu_MoveAll, false);
                }
                else
                {
                    yield return CreateTakeBackAction(model!, deliveredAmount, SystemBridge.LocalizedString_ContextMenu_Remove, false);
                }

                yield return DefaultContextMenuCancelAction;
            }

            /// <summary>
            /// Refreshes this grid after taking back, because TakeBackItem refreshes only the
            /// player grid.
            /// </summary>
            private ContextMenuAction CreateTakeBackAction(DeliveredItemSlotModel deliveredItemInfos, int maximumAdjustableCount, string? displayText, bool requiresNumber)
            {
                return new()
                {
                    DisplayText = displayText,
                    RequiresNumber = requiresNumber,
                    InitialValue = requiresNumber ? 1 : maximumAdjustableCount,
                    MaximumAdjustableValue = maximumAdjustableCount,
                    Callback = (sender) => PerformDefaultContextMenuCancel(() =>
                    {
                        SystemBridge.TakeBackItem(deliveredItemInfos, sender.AdjustedValue);
                        Refresh();
                    }),
                };
            }
        }
    }
}
