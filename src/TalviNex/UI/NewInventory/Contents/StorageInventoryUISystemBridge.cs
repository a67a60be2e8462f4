/*
 * Connects a storage page's three presenters (player inventory, player equipment and the
 * trading/storage inventory) to the item collections and callbacks in a
 * StorageInventoryPageOptions object. OnConnect stores the options, subscribes to the page's
 * toggle events, sets the "storage" layout, hides the currency HUD and pauses the game;
 * OnDisconnect undoes each of these. OnLayoutChanged disposes and rebuilds one nested handler per
 * presenter, and each handler turns select, tap, hold, cancel and drag input into item moves.
 * Context-menu actions move items from the player inventory to the trading collection and back.
 * Batch moves first top up the target's existing stacks, then open new stacks largest-first
 * through a sorted queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Core;
using TalviNex.Core.ContentDatabase.Localization;
using static TalviNex.PauseController;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Shared;
using UnityEngine;
using UnityEngine.Localization;
using ContextMenuAction = TalviNex.UI.Core.UVMP.Shared.ContextMenuAction;

namespace TalviNex.UI.NewInventory.Contents
{
    /// <summary>
    /// 창고 인벤토리 페이지의 OpsiveLib 시스템과 UI 간의 연결을 담당
    /// </summary>

    public sealed class StorageInventoryUISystemBridge : InventoryUISystemBridge
    {

        /// <summary>
        /// Assigned only in OnConnect, and only when the page data has the required type. Every
        /// handler reads its item collections, its availability predicate and its
        /// put-in/put-out/close callbacks from this object through SystemBridge.
        /// </summary>
        private StorageInventoryPageOptions _options;


        /// <summary>
        /// PlayerEquipment 핸들러
        /// </summary>
        public class PlayerEquipmentHandler : PlayerEquipmentPresenterHandler<StorageInventoryUISystemBridge>
        {
            /// <summary>
            /// Forwards the bridge and presenter to the base handler; this handler sets no sort,
            /// batch or prompt flags of its own.
            /// </summary>
            public PlayerEquipmentHandler(StorageInventoryUISystemBridge context, IInventoryPresenter presenter)
                : base(context, presenter)
            {
            }

            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                base.OnSelect(dataSource, selectedIndex);
                // Records equipment as the last player-side focus, so
                // Page_ToggleTradingInventoryPressed can return focus here when leaving the
                // trading inventory.
                SystemBridge._previousPlayerEquipmentFocused = true;
            }

            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                // Opens the context menu for any submitted equipment slot; unlike the player
                // inventory, there is no availability check first.
                RequestOpenContextMenu(submittedIndex);
            }

            /// <summary>
            /// Hold, drag, batch-move and move-all inputs have no effect on the equipment
            /// presenter, so equipment slots can't be dragged or batch moved.
            /// </summary>
            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
            }

            protected override void OnCancel()
            {
                // Cancel does not close the page from equipment; it hands focus back to the player
                // inventory presenter.
                SystemBridge.SelectInventory(UIContext.PlayerInventoryPresenter);
            }

            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
            }

            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
            }

            protected override void OnBatchMove()
            {
            }

            protected override void OnMoveAllToCurrent()
            {
            }
        }

        /// <summary>
        /// PlayerInventory 핸들러
        /// </summary>
        public class PlayerInventoryHandler : PlayerInventoryPresenterHandler<StorageInventoryUISystemBridge>
        {

            public PlayerInventoryHandler(StorageInventoryUISystemBridge context, IInventoryPresenter presenter)
                : base(context, presenter)
            {
                // Enables sorting, the wish icon and batch moves for the player inventory. It also
                // registers one input prompt, which pairs the toggle-equipment icon with its input
                // action.
                IsSortAvailable = true;



                // The list holds a single prompt so the player inventory shows how to switch to
                // the equipment presenter.
                var inputPrompts = new List<InventoryInputPrompt>();
                inputPrompts.Add(new InventoryInputPrompt
                {
                    ActionIcon = SystemBridge.Manager.ActionIcon_ToggleEquipment,
                    InputActionReference = UIContext.ToggleEquipmentActionReference
                });

                InputPrompts = inputPrompts;


                DisplayWishIcon = true;
                IsBatchMoveAvailable = true;

            }

            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                // Cleared before the dragging check, so even a selection made mid-drag counts as
                // the player inventory having focus last.
                SystemBridge._previousPlayerEquipmentFocused = false;

                // While an item is being dragged, selection only moves the cursor; item info is
                // refreshed in OnDragEnd instead.
                if (IsDragging) return;

                UpdateItemInformationByIndex(selectedIndex);
            }

            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                // A tap while dragging drops the dragged item on the currently selected slot.
                if (IsDragging)
                {
                    EndDrag();
                }
                else
                {
                    var itemStack = GetItemStackByIndex(submittedIndex);
                    // Tapping an empty slot does nothing.
                    if (itemStack.Item == null) return;

                    // Items rejected by the page's availability predicate get a slot-not-available
                    // message instead of a menu.
                    if (IsItemAvailable(itemStack))
                    {
                        RequestOpenContextMenu(submittedIndex);
                    }
                    else
                    {
                        SystemBridge.NotifySystemMessage(SystemBridge.LocalizedString_SystemMessage_SlotNotAvailable);
                    }
                }
            }

            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
                // A drag starts only when no context menu is open, no drag is in progress and the
                // held slot has an item.
                if (UIContext.ContextMenuPresenter.IsShowing ||
                    IsDragging ||
                    IsEmptySlot(holdPerformedIndex))
                {
                    return;
                }

                BeginDrag();
            }

            protected override void OnCancel()
            {
                // Cancel is ignored while the context menu is open. Otherwise it first aborts a
                // drag, and it closes the page only when nothing is being dragged.
                if (SystemBridge.ContextMenuPresenter.IsShowing) return;

                if (IsDragging)
                {
                    CancelDrag();
                }
                else
                {
                    UIContext.ClosePage();
                }
            }

            protected override void OnBatchMove()
            {
                // Moves matching items from the player inventory into the trading collection and
                // reports the result as a system message. OutOfSpace refers to trading inventory
                // slots here.
                ItemCollection from = ItemCollection;
                ItemCollection to = SystemBridge._options.TradingInventoryItemCollection;
                BatchMoveResult batchMoveResult = SystemBridge.BatchMove(from, to);
                switch (batchMoveResult)
                {
                    case BatchMoveResult.OutOfSpace:
                        SystemBridge.NotifySystemMessage(SystemBridge
                            .LocalizedString_SystemMessage_NotEnoughTradingInventorySlot);
                        break;
                    case BatchMoveResult.BatchMoveCompleted:
                        SystemBridge.NotifySystemMessage(SystemBridge
                            .LocalizedString_SystemMessage_BatchMoveCompleted);
                        break;
                    case BatchMoveResult.MatchingItemNotFound:
                        SystemBridge.NotifySystemMessage(SystemBridge
                            .LocalizedString_SystemMessage_MatchingItemNotFound);
                        break;
                }
            }

            /// <summary>
            /// Move-all is only offered from the trading inventory side.
            /// </summary>
            protected override void OnMoveAllToCurrent()
            {
                // N/A
            }

            protected override bool IsItemAvailable(ItemStack predicateTarget)
            {
                // With no options or no predicate, every item counts as available; otherwise the
                // predicate decides, and it is told the item comes from the player inventory.
                var predicate = SystemBridge._options?.OnPredicateAvailableItem;
                return predicate == null || predicate(InventoryPageOptions.InventoryType.PlayerInventory, predicateTarget);
            }

            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
                // Swaps in the dragging prompts for the length of the drag.
                UIContext.SetInputPrompts(SystemBridge.PageInputPromptOptions_DraggingItem);
            }

            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
                // Restores the normal player inventory prompts before any early return, so a
                // cancelled or same-slot drop doesn't leave the dragging prompts visible.
                UIContext
                    .SetInputPrompts(SystemBridge.PageInputPromptOptions_PlayerInventory);


                // Refreshes item info for the source slot whether or not anything moves.
                UpdateItemInformationByIndex(dragFromIndex);

                // Dropping on the slot the drag started from changes nothing.
                if (dragFromIndex == dragToIndex) return;

                // dragFromIndex와 dragToIndex는 StackView의 index와 일치

                ItemStack firstStack = GetItemStackByIndex(dragFromIndex);
                // Both stacks are read before the collection is changed, so the decisions below
                // use the pre-move contents.
                ItemStack secondStack = GetItemStackByIndex(dragToIndex);

                ItemInfo firstItemInfo = new ItemInfo(firstStack);
                ItemInfo secondItemInfo = new ItemInfo(secondStack);

                switch (dataSource)
                {
                    // Slot collections swap when the target is empty or holds a
                    // non-stackable-equivalent item; otherwise they merge. The merge removes the
                    // whole source amount, adds it to the target slot, and puts back any amount
                    // the target refused. For example, 7 dropped onto a stack of 15 with a limit
                    // of 20 adds 5, and the other 2 are added back with no slot index.
                    case ItemSlotCollection itemSlotCollection:
                    {
                        // drop to EMPTY => move
                        if (IsEmptySlot(dragToIndex) ||
                            !Item.AreStackableEquivalent(firstItemInfo.Item, secondItemInfo.Item))
                        {
                            itemSlotCollection.SwapItemSlot(dragFromIndex, dragToIndex);
                            // Returning here skips the destination info refresh at the end of this
                            // method; only merges and fixed-size moves reach it.
                            return;
                        }
                        // drop to ENTIRE stackable => merge
                        else
                        {
                            var removedItemInfo = itemSlotCollection.RemoveItem(dragFromIndex, firstItemInfo.Amount);
                            var addedItemInfo = itemSlotCollection.AddItem(removedItemInfo, dragToIndex);

                            if (addedItemInfo.Amount != removedItemInfo.Amount)
                            {
                                // 소거된 아이템 차 지 만큼 원본에 다시 추가해줌
                                itemSlotCollection.AddItem(new ItemInfo(
                                        removedItemInfo.Amount - addedItemInfo.Amount,
                                        removedItemInfo),
                                    null);
                            }
                        }
                    }
                        break;
                    // Fixed-size collections move the slot content directly within the same
                    // collection.
                    case FixedSizeItemCollection fixedItemCollection:
                        // Moves are only allowed in a FixedSizeItemCollection
                        FixedSizeItemCollection.Move(fixedItemCollection,
                            dragFromIndex, fixedItemCollection, dragToIndex);
                        break;
                    // Other collection types are left untouched and get no destination refresh.
                    default:
                        return;
                }
                
                // Shows the information for the slot that now holds the dropped item.
                UpdateItemInformationByIndex(dragToIndex);
                
            }

            protected override IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(int index,
                ItemStack targetStack)
            {
                // When the stack has more than one item and the trading collection can take more
                // than one, the menu offers "move all" plus a numbered action. Otherwise it offers
                // a single "place" action that moves the whole stack.
                if (SystemBridge.CanSelectNumber(targetStack, SystemBridge._options.TradingInventoryItemCollection))
                {
                    yield return CreateMoveAction(targetStack, SystemBridge.LocalizedString_ContextMenu_MoveAll);

                    // The numbered action has no label of its own and always shows its number
                    // selector.
                    var action = CreateMoveAction(targetStack, null, true);
                    action.ShowAlwaysNumber = true;
                    yield return action;
                }
                else
                {
                    yield return CreateMoveAction(targetStack, SystemBridge.LocalizedString_ContextMenu_Place);
                }

                // The cancel entry is always listed last.
                yield return DefaultContextMenuCancelAction;


            }

            private ContextMenuAction CreateMoveAction(ItemStack originItemStack, string displayText,
                bool requiresNumber = false)
            {
                // The options object is captured by the callback below, so the action moves items
                // into the collection that was current when the menu was built.
                var options = SystemBridge._options;

                // The number selector is capped at what the trading collection can accept, and the
                // plain action uses the whole stack. For example, a stack of 30 with room for 12
                // gives a maximum of 12.
                int maximumAdjustableValue = requiresNumber
                    ? SystemBridge.CanAddItem(originItemStack, options.TradingInventoryItemCollection)
                    : originItemStack.Amount;

                return new ContextMenuAction
                {
                    DisplayText = displayText,
                    RequiresNumber = requiresNumber,
                    MaximumAdjustableValue = maximumAdjustableValue,

                    Callback = (sender) =>
                    {
                        // The move runs inside the callback passed to
                        // PerformDefaultContextMenuCancel, not directly in the menu callback.
                        PerformDefaultContextMenuCancel(() =>
                        {
                            // The plain action reads the stack's amount when the callback runs,
                            // not when the menu was built.
                            int quantity = requiresNumber ? sender.AdjustedValue : originItemStack.Amount;
                            int moveAmount = Presenter.MoveItemTo(originItemStack, quantity,
                                options.TradingInventoryItemCollection);

                            // Any positive amount counts as success and fires OnPutIn, partial
                            // moves included. Only a move of zero shows the
                            // not-enough-trading-slot message.
                            if (moveAmount > 0)
                            {
                                options.OnPutIn?.Invoke();
                            }
                            else
                            {
                                SystemBridge.NotifySystemMessage(SystemBridge
                                    .LocalizedString_SystemMessage_NotEnoughTradingInventorySlot);
                            }
                        });
                    }
                };
            }
        }

        /// <summary>
        /// 교환 인벤토리 핸들러
        /// </summary>
        public class TradingInventoryHandler : TradingInventoryPresenterHandler<StorageInventoryUISystemBridge>
        {

            /// <summary>
            /// Same flags as the player inventory, plus move-all-to-current. No input prompts are
            /// set here.
            /// </summary>
            public TradingInventoryHandler(StorageInventoryUISystemBridge context, IInventoryPresenter presenter)
                : base(context, presenter)
            {
                IsSortAvailable = true;

                DisplayWishIcon = true;
                IsBatchMoveAvailable = true;
                IsMoveAllToCurrentAvailable = true;
            }

            /// <summary>
            /// This handler does not touch _previousPlayerEquipmentFocused, so the flag keeps
            /// whichever player-side presenter had focus before the trading inventory took it.
            /// </summary>
            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                if (IsDragging) return;

                UpdateItemInformationByIndex(selectedIndex);
            }

            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                if (IsDragging)
                {
                    EndDrag();
                }
                else
                {
                    // Any submitted slot opens the context menu; there is no empty-slot or
                    // availability check.
                    RequestOpenContextMenu(submittedIndex);
                }
            }

            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
                // A drag starts only when no context menu is open, no drag is in progress and the
                // held slot has an item.
                if (UIContext.ContextMenuPresenter.IsShowing ||
                    IsDragging ||
                    IsEmptySlot(holdPerformedIndex))
                {
                    return;
                }

                BeginDrag();
            }

            protected override void OnCancel()
            {
                // Cancel is ignored while the context menu is open. Otherwise it aborts a drag
                // first, and it closes the page only when nothing is being dragged.
                if (SystemBridge.ContextMenuPresenter.IsShowing) return;
                if (IsDragging)
                {
                    CancelDrag();
                }
                else
                {
                    UIContext.ClosePage();
                }
            }

            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
                // Shows the dragging prompts until OnDragEnd restores the trading inventory
                // prompts.
                UIContext
                    .SetInputPrompts(SystemBridge.PageInputPromptOptions_DraggingItem);
            }

            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
                // The prompts are restored before the early return, so a same-slot drop also
                // resets them.
                UIContext
                    .SetInputPrompts(SystemBridge.PageInputPromptOptions_TradingInventory);

                // Source slot info is refreshed whether or not anything moves.
                UpdateItemInformationByIndex(dragFromIndex);

                // Dropping on the starting slot changes nothing.
                if (dragFromIndex == dragToIndex) return;

                // dragFromIndex와 dragToIndex는 StackView의 index와 일치

                ItemStack firstStack = GetItemStackByIndex(dragFromIndex);
                // Both stacks are read before any change, so the swap-or-merge choice uses the
                // pre-move contents.
                ItemStack secondStack = GetItemStackByIndex(dragToIndex);

                ItemInfo firstItemInfo = new ItemInfo(firstStack);
                ItemInfo secondItemInfo = new ItemInfo(secondStack);

                switch (dataSource)
                {
                    // Swaps on an empty or non-equivalent target; otherwise merges, and any amount
                    // the target slot refuses is added back with no slot index. Unlike the player
                    // inventory handler, the swap case also reaches the destination refresh below.
                    case ItemSlotCollection itemSlotCollection:
                    {
                        // drop to EMPTY => move
                        if (IsEmptySlot(dragToIndex) ||
                            !Item.AreStackableEquivalent(firstItemInfo.Item, secondItemInfo.Item))
                        {
                            itemSlotCollection.SwapItemSlot(dragFromIndex, dragToIndex);
                        }
                        // drop to ENTIRE stackable => merge
                        else
                        {
                            var removedItemInfo = itemSlotCollection.RemoveItem(dragFromIndex, firstItemInfo.Amount);
                            var addedItemInfo = itemSlotCollection.AddItem(removedItemInfo, dragToIndex);

                            if (addedItemInfo.Amount != removedItemInfo.Amount)
                            {
                                // 소거된 아이템 차 지 만큼 원본에 다시 추가해줌
                                itemSlotCollection.AddItem(new ItemInfo(
                                        removedItemInfo.Amount - addedItemInfo.Amount,
                                        removedItemInfo),
                                    null);
                            }
                        }
                    }
                        break;
                    // Fixed-size collections move the slot content within the same collection.
                    case FixedSizeItemCollection fixedItemCollection:
                        // Moves are only allowed in a FixedSizeItemCollection
                        FixedSizeItemCollection.Move(fixedItemCollection,
                            dragFromIndex, fixedItemCollection, dragToIndex);
                        break;
                }
                

                // Other collection types fall through to here without any move and still refresh
                // the destination slot.
                UpdateItemInformationByIndex(dragToIndex);
                
            }

            protected override void OnBatchMove()
            {
                ItemCollection from = ItemCollection;
                // Moves matching items from the trading collection to the player inventory.
                // OutOfSpace here reports missing player inventory slots.
                ItemCollection to = SystemBridge._options.PlayerInventoryItemCollection;
                BatchMoveResult batchMoveResult = SystemBridge.BatchMove(from, to);
                switch (batchMoveResult)
                {
                    case BatchMoveResult.OutOfSpace:
                        SystemBridge.NotifySystemMessage(SystemBridge
                            .LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot);
                        break;
                    case BatchMoveResult.BatchMoveCompleted:
                        SystemBridge.NotifySystemMessage(SystemBridge
                            .LocalizedString_SystemMessage_BatchMoveCompleted);
                        break;
                    case BatchMoveResult.MatchingItemNotFound:
                        SystemBridge.NotifySystemMessage(SystemBridge
                            .LocalizedString_SystemMessage_MatchingItemNotFound);
                        break;
                }
            }

            protected override void OnMoveAllToCurrent()
            {
                // Moves every non-empty trading stack into the player inventory and removes only
                // what was accepted. For example, 10 potions with room for 6 removes 6, leaves 4
                // and shows the not-enough-player-slot message. An already empty trading
                // collection reports that the storage was emptied.
                ItemCollection otherItemCollection = SystemBridge._options.PlayerInventoryItemCollection;
                ItemCollection moveFrom = ItemCollection;

                bool outOfSpace = false;

                // CollectItemInfos returns a separate list, so items can be removed from moveFrom
                // while looping over it.
                foreach (var srcItemInfo in SystemBridge.CollectItemInfos(moveFrom))
                {
                    int orgAmount = srcItemInfo.Amount;
                    int movedAmount = InventoryUtility.AddItem(otherItemCollection, srcItemInfo);
                    moveFrom.RemoveItem(new ItemInfo(movedAmount, srcItemInfo));

                    // Any stack that moves short sets the flag, and it stays set for the rest of
                    // the loop.
                    outOfSpace |= (orgAmount != movedAmount);
                }

                if (outOfSpace)
                {
                    SystemBridge.NotifySystemMessage(SystemBridge
                        .LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot);
                }
                else
                {
                    SystemBridge.NotifySystemMessage(SystemBridge
                        .LocalizedString_SystemMessage_StorageEmptied);
                }
            }

            protected override IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(int index,
                ItemStack targetStack)
            {
                // The numbered choice is checked against the player inventory's free capacity. The
                // single fallback action is labelled "remove".
                if (SystemBridge.CanSelectNumber(targetStack, SystemBridge._options.PlayerInventoryItemCollection))
                {
                    yield return CreateMoveAction(targetStack, SystemBridge.LocalizedString_ContextMenu_MoveAll);

                    var action = CreateMoveAction(targetStack, null, true);
                    action.ShowAlwaysNumber = true;
                    yield return action;
                }
                else
                {
                    yield return CreateMoveAction(targetStack, SystemBridge.LocalizedString_ContextMenu_Remove);
                }

                yield return DefaultContextMenuCancelAction;
            }

            private ContextMenuAction CreateMoveAction(ItemStack originItemStack, string displayText,
                bool requiresNumber = false)
            {
                // The captured options decide which player inventory receives the items when the
                // action runs.
                var options = SystemBridge._options;

                // The number selector is capped at what the player inventory can accept; the plain
                // action uses the whole stack.
                int maximumAdjustableValue = requiresNumber
                    ? SystemBridge.CanAddItem(originItemStack, options.PlayerInventoryItemCollection)
                    : originItemStack.Amount;

                return new ContextMenuAction
                {
                    DisplayText = displayText,
                    RequiresNumber = requiresNumber,
                    MaximumAdjustableValue = maximumAdjustableValue,

                    Callback = (sender) =>
                    {
                        PerformDefaultContextMenuCancel(() =>
                        {
                            // The plain action reads the stack's amount when the callback runs.
                            int quantity = requiresNumber ? sender.AdjustedValue : originItemStack.Amount;
                            int moveAmount = Presenter.MoveItemTo(originItemStack, quantity,
                                options.PlayerInventoryItemCollection);

                            // Any positive amount fires OnPutOut; a move of zero shows the
                            // not-enough-player-slot message.
                            if (moveAmount > 0)
                            {
                                options.OnPutOut?.Invoke();
                            }
                            else
                            {
                                SystemBridge.NotifySystemMessage(SystemBridge
                                    .LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot);
                            }
                        });
                    }
                };
            }
        }

        // 필요한 데이터 타입 이름
        public override string RequiredDataTypeName => nameof(StorageInventoryPageOptions);

        /// <summary>
        /// Set true when equipment is selected, and false when the player inventory is selected or
        /// the layout changes. It decides where focus goes when the trading inventory is toggled
        /// away.
        /// </summary>
        private bool _previousPlayerEquipmentFocused;

        /// <summary>
        /// Prompt sets assigned in the Inspector. Handlers switch back to these after a drag ends.
        /// </summary>
        [SerializeField]
        private InventoryPageInputPromptOptions _playerInventoryInputPromptOptions;

        public override InventoryPageInputPromptOptions PageInputPromptOptions_PlayerInventory
            => _playerInventoryInputPromptOptions;


        [SerializeField]
        private InventoryPageInputPromptOptions _tradingInventoryInputPromptOptions;

        public override InventoryPageInputPromptOptions PageInputPromptOptions_TradingInventory
            => _tradingInventoryInputPromptOptions;

        /// <summary>
        /// Each localized message is read on demand; if the field is null, the message text is
        /// null.
        /// </summary>
        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_BatchMoveCompleted;

        public string LocalizedString_SystemMessage_BatchMoveCompleted =>
            _localizedString_SystemMessage_BatchMoveCompleted?.GetLocalizedStringSafe();

        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_StorageEmptied;

        public string LocalizedString_SystemMessage_StorageEmptied =>
            _localizedString_SystemMessage_StorageEmptied?.GetLocalizedStringSafe();

        [SerializeField]
        private LocalizedString _localizedString_SystemMessage_MatchingItemNotFound;

        public string LocalizedString_SystemMessage_MatchingItemNotFound =>
            _localizedString_SystemMessage_MatchingItemNotFound?.GetLocalizedStringSafe();

        /// <summary>
        /// Batch results: OutOfSpace means something matched but not everything fit,
        /// BatchMoveCompleted means everything matched fit, and MatchingItemNotFound means the
        /// source had nothing the target already holds.
        /// </summary>
        enum BatchMoveResult
        {
            OutOfSpace,
            BatchMoveCompleted,
            MatchingItemNotFound
        }

        /// <summary>
        /// Each handler is null when its presenter is absent or after UnloadPresenters. The toggle
        /// handlers check for null before using them.
        /// </summary>
        private InventoryPresenterHandler<StorageInventoryUISystemBridge> _playerInventoryHandler;
        private InventoryPresenterHandler<StorageInventoryUISystemBridge> _playerEquipmentHandler;
        private InventoryPresenterHandler<StorageInventoryUISystemBridge> _tradingInventoryHandler;

        /// <summary>
        /// Wrong page data only logs an error and returns early. In that case no events are hooked,
        /// no layout is set, the HUD is not hidden and the game is not paused.
        /// </summary>
        protected override void OnConnect(IUIData viewData)
        {
            if (viewData is not StorageInventoryPageOptions options)
            {
                Debug.LogError(
                    $"[{nameof(StorageInventoryUISystemBridge)}] 지정 된 데이터 {viewData}는 {RequiredDataTypeName} 유형이 아닙니다.");
                return;
            }

            // Stored first because SetupPresenters binds the handlers to collections read from it.
            _options = options;

            // Hooks
            UIContext.OnToggleEquipmentPressed += Page_ToggleEquipmentPressed;
            UIContext.OnToggleItemInfoPressed += Page_ToggleItemInfoPressed;
            UIContext.OnToggleTradingInventoryPressed += Page_ToggleTradingInventoryPressed;

            SetLayout("storage");

            UIContext.RequestHideHUD(HUDType.CurrencyIndicator);

            // The UI pause, with this bridge as its source, is matched by the Resume with the same
            // type and source in OnDisconnect.
            PauseController.Pause(PauseType.UI, new PauseResumeExecuteInfo(this, null));
        }

        /// <summary>
        /// Invokes OnClose first and then reverses OnConnect: unhook events, dispose handlers, show
        /// the HUD, resume. The null-conditional calls let this run when _options was never set.
        /// </summary>
        protected override void OnDisconnect()
        {
            _options?.OnClose?.Invoke();

            // Hooks
            UIContext.OnToggleEquipmentPressed -= Page_ToggleEquipmentPressed;
            UIContext.OnToggleItemInfoPressed -= Page_ToggleItemInfoPressed;
            UIContext.OnToggleTradingInventoryPressed -= Page_ToggleTradingInventoryPressed;

            UnloadPresenters();

            UIContext.RequestShowHUD(HUDType.CurrencyIndicator);

            PauseController.Resume(PauseType.UI, new PauseResumeExecuteInfo(this, null));
        }

        /// <summary>
        /// Layout changes can replace the presenters, so the handlers are rebuilt rather than
        /// rebound. Focus always restarts on the player inventory with the equipment flag cleared.
        /// </summary>
        protected override void OnLayoutChanged()
        {
            _previousPlayerEquipmentFocused = false;

            UnloadPresenters();
            SetupPresenters();

            SelectInventory(UIContext.PlayerInventoryPresenter);
        }

        /// <summary>
        /// A handler is created only for each presenter the current layout provides. With null
        /// options, handlers are bound to null collections.
        /// </summary>
        private void SetupPresenters()
        {
            // Player Inventory
            if (UIContext.PlayerInventoryPresenter != null)
            {
                _playerInventoryHandler = new PlayerInventoryHandler(this,
                    UIContext.PlayerInventoryPresenter);
                _playerInventoryHandler.BindItemCollection(_options?.PlayerInventoryItemCollection);
            }

            // Player Equipment
            if (UIContext.PlayerEquipmentPresenter != null)
            {
                _playerEquipmentHandler = new PlayerEquipmentHandler(this,
                    UIContext.PlayerEquipmentPresenter);
                _playerEquipmentHandler.BindItemCollection(_options?.PlayerEquipmentItemCollection);
            }

            // Trading Inventory
            if (UIContext.TradingInventoryPresenter != null)
            {
                _tradingInventoryHandler = new TradingInventoryHandler(this, UIContext.TradingInventoryPresenter);
                _tradingInventoryHandler.BindItemCollection(_options?.TradingInventoryItemCollection);
            }

            BindToAllPlayerCurrencyPresenters(_options?.PlayerCurrencyCollection);
        }


        /// <summary>
        /// Handlers are disposed and then nulled, so the toggle methods treat them as missing until
        /// SetupPresenters runs again. Currency presenters are unbound at the same time.
        /// </summary>
        private void UnloadPresenters()
        {
            _playerInventoryHandler?.Dispose();
            _playerEquipmentHandler?.Dispose();
            _tradingInventoryHandler?.Dispose();

            _playerInventoryHandler = null;
            _playerEquipmentHandler = null;
            _tradingInventoryHandler = null;

            UnbindAllPlayerCurrencyPresenters();
        }

        private void Page_ToggleItemInfoPressed()
        {
            // Flips item info visibility for the whole page.
            UIContext.ShowItemInfo = !UIContext.ShowItemInfo;
        }

        /// <summary>
        /// Switches focus between the player inventory and equipment. It does nothing with a menu
        /// open, a handler missing, a drag in progress on the player inventory, or the trading
        /// inventory focused.
        /// </summary>
        private void Page_ToggleEquipmentPressed()
        {
            var contextMenuPresenter = this.ContextMenuPresenter;
            if (contextMenuPresenter.IsShowing)
                return;

            var playerInventoryHandler = _playerInventoryHandler;
            var playerEquipmentHandler = _playerEquipmentHandler;
            if (playerInventoryHandler == null || playerEquipmentHandler == null)
                return;

            // If either presenter is currently focused, select the other.
            IInventoryPresenter selectTarget = null;
            // A dragging player inventory keeps its focus, so a dragged item can't be carried into
            // equipment.
            if (playerInventoryHandler.IsSelected &&
                playerInventoryHandler.IsDragging == false)
            {
                selectTarget = UIContext.PlayerEquipmentPresenter;
            }
            else if (playerEquipmentHandler.IsSelected)
            {
                selectTarget = UIContext.PlayerInventoryPresenter;
            }

            // Cannot select either
            if (selectTarget == null) return;

            // The prompt animation plays only when focus actually changes.
            PlayToggleEquipmentActionPromptAnimation();

            // Select inventory
            SelectInventory(selectTarget);
        }

        /// <summary>
        /// Switches focus into or out of the trading inventory. It does nothing while the menu is
        /// open, a handler is missing, equipment has focus or the player inventory is dragging.
        /// </summary>
        private void Page_ToggleTradingInventoryPressed()
        {
            var contextMenuPresenter = this.ContextMenuPresenter;
            if (contextMenuPresenter.IsShowing)
                return;

            var playerInventoryHandler = _playerInventoryHandler;
            var playerEquipmentHandler = _playerEquipmentHandler;
            var tradingInventory = _tradingInventoryHandler;
            if (playerInventoryHandler == null || playerEquipmentHandler == null || tradingInventory == null)
                return;

            // Do not toggle trading inventory focus when player yet choose equipment.
            if (playerEquipmentHandler.IsSelected || playerInventoryHandler.IsDragging)
                return;


            // If either presenter is currently focused, select the other.
            if (tradingInventory.IsSelected &&
                tradingInventory.IsDragging == false)
            {
                // When leaving the trading inventory, focus returns to whichever player-side
                // presenter last had it.
                if (_previousPlayerEquipmentFocused)
                {
                    SelectInventory(UIContext.PlayerEquipmentPresenter);
                }
                else
                {
                    SelectInventory(UIContext.PlayerInventoryPresenter);
                }
            }
            else
            {
                // Any other state, including a trading inventory that is mid-drag, selects the
                // trading inventory.
                SelectInventory(UIContext.TradingInventoryPresenter);
            }
        }

        /// <summary>
        /// A null stack counts as zero. The result is true only if the stack has more than one item
        /// and the target can accept more than one. For example, a stack of 5 with room for 1 gives
        /// false, so only the whole-stack action is offered.
        /// </summary>
        private bool CanSelectNumber(ItemStack targetStack, ItemCollection collection)
        {
            int amount = targetStack?.Amount ?? 0;
            return amount > 1 &&
                   CanAddItem(targetStack, collection) > 1;
        }

        private int CanAddItem(ItemStack targetStack, ItemCollection collection)
        {
            // Asks how much of the full stack the collection could accept, without moving
            // anything.
            return InventoryUtility.CanAddItem(new ItemInfo(targetStack), collection);
        }

        private void NotifySystemMessage(string message)
        {
            // Every message on this page goes out as a default-priority system message
            // notification.
            NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat(message));
        }


        /// <summary>
        ///    OnMoveAll 즉시 실행 필터
        /// 
        ///    1-1) 대상 인벤토리가 첫 번째 슬롯부터 검사하여 기존의 스택을 전부 채움.
        /// 
        ///    1-2) 던지는 인벤토리에서 같은 아이템을 전부 찾음.
        /// 
        ///    프레젠터 -> DB ( Key : itemId, value : amount) 
        /// 
        ///    -> Pending (queue) -> 크기를 두번째로 큰 값
        /// 
        ///    2. 비어 있는 슬롯 발견될 시 아이템 배치
        /// </summary>
        private BatchMoveResult BatchMove(ItemCollection currentCollection, ItemCollection targetCollection)
        {
            // hasMatch is set by any source item that the target already holds, even when it can't
            // move. outOfSpace only matters when hasMatch is true; otherwise the result is
            // MatchingItemNotFound.
            bool hasMatch = false;
            bool outOfSpace = false;


            // Partial stacks in the target are topped up first, so new stacks are only opened for
            // what is left.
            FillExistingStacks(currentCollection, targetCollection, ref hasMatch);

            // Counted after the top-up, so only leftover amounts of items the target holds are
            // queued.
            Dictionary<uint, int> amountsByItemId = AggregateQuantitiesByItemId(currentCollection, targetCollection);

            var pendingQueue = BuildPendingQueue(targetCollection, amountsByItemId);

            // Leftovers go into new target stacks, largest batch first, until moved or blocked.
            FillNewStacksByPendingQueue(currentCollection, targetCollection, pendingQueue, ref hasMatch, ref outOfSpace);
            

            if (hasMatch)
            {
                return outOfSpace ?
                    BatchMoveResult.OutOfSpace :
                    BatchMoveResult.BatchMoveCompleted;
            }

            return BatchMoveResult.MatchingItemNotFound;
        }

        /// <summary>
        /// Walks a snapshot of the target's stacks. The maximum stack size comes from the target;
        /// if it is unknown, the stack's own amount is used, which makes that stack count as full.
        /// </summary>
        private void FillExistingStacks(ItemCollection currentCollection, ItemCollection targetCollection, ref bool hasMatch)
        {
            // 1-1) 대상 인벤토리가 첫 번째 슬롯부터 검사하여 기존의 스택을 전부 채움.
            foreach (var dstStack in CollectItemInfos(targetCollection))
            {
                // 스택 최대 수치 알아내기
                int maxItemStack;
                if (!InventoryUtility.TryGetMaxStackSize(targetCollection, dstStack.Item.ItemDefinition, out maxItemStack))
                {
                    maxItemStack = dstStack.Amount;
                }

                // 풀스택인 경우 => 매칭된게 있을 수 있으니 체크해줌
                if (dstStack.Amount >= maxItemStack)
                {
                    // A full stack moves nothing. It still counts as a match if the source holds
                    // the same item, and the check is skipped once a match is known.
                    if (hasMatch == false)
                    {
                        hasMatch =
                            CollectItemInfos(currentCollection).Any(info => info.Item == dstStack.Item);
                    }
                }
                // 추가 가능
                else
                {
                    // The gap is the room left in this stack. For example, 15 of 20 leaves 5;
                    // source stacks of 3 and 4 then give 3, then 2, and the loop stops at 0.
                    int getAmount = maxItemStack - dstStack.Amount;

                    // 던지는 인벤토리에서 같은 아이템을 전부 찾음.
                    foreach (var srcStack in CollectItemInfos(currentCollection))
                    {
                        if (srcStack.Item != dstStack.Item)
                            continue;

                        int moveAmount = Mathf.Min(getAmount, srcStack.Amount);
                        int movedAmount =
                            InventoryUtility.AddItem(targetCollection, new ItemInfo(moveAmount, srcStack));

                        // Only the amount the target accepted is removed, so a short add leaves
                        // the rest in the source.
                        currentCollection.RemoveItem(new ItemInfo(movedAmount, srcStack));

                        getAmount -= movedAmount;
                        hasMatch = true;

                        if (getAmount <= 0)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sums source amounts per item ID, but only for items the target already holds. For
        /// example, stacks of 12 and 9 with the same ID become 21.
        /// </summary>
        private Dictionary<uint, int> AggregateQuantitiesByItemId(ItemCollection currentCollect, ItemCollection targetCollection)
        {
            // 프레젠터 -> DB ( Key : itemId, value : amount) 
            var amountsByItemId = new Dictionary<uint, int>();
            foreach (var itemInfo in CollectItemInfos(currentCollect))
            {
                if (!targetCollection.HasItem(itemInfo.Item, true)) continue;

                uint itemId = itemInfo.Item.ID;
                if (amountsByItemId.TryGetValue(itemId, out var existing))
                {
                    amountsByItemId[itemId] = existing + itemInfo.Amount;
                }
                else
                {
                    amountsByItemId[itemId] = itemInfo.Amount;
                }
            }

            return amountsByItemId;
        }

        /// <summary>
        /// Builds one queue entry per item ID. The sorted set orders tuples field by field, so the
        /// entry with the largest first batch sorts last, and ties go to the larger ID.
        /// </summary>
        private SortedSet<(int amountPreview, uint itemId, int remainingAmount, int maxStack)> BuildPendingQueue(
            ItemCollection targetCollection, Dictionary<uint, int> amountsByItemId)
        {
            // Pending (queue)
            SortedSet<(int amountPreview, uint itemId, int remainingAmount, int maxStack)> pendingQueue = new();

            foreach ((uint itemId, int remainingAmount) in amountsByItemId)
            {
                // IDs that can't be resolved to an item are logged and skipped.
                Item item = InventorySystemManager.GetItem(itemId);
                if (item == null)
                {
                    Debug.LogWarning($"[{nameof(StorageInventoryUISystemBridge)}] item(id:{itemId})을 찾지 못했습니다.");
                    continue;
                }

                if (InventoryUtility.TryGetMaxStackSize(targetCollection, item.ItemDefinition, out var maxStack))
                {
                    // The first batch is capped at one full stack. For example, 21 remaining with
                    // a stack size of 20 gives a batch of 20.
                    int amountPreview = Mathf.Min(maxStack, remainingAmount);
                    if (amountPreview > 0)
                        pendingQueue.Add((
                            amountPreview: amountPreview,
                            itemId: itemId,
                            remainingAmount: remainingAmount,
                            maxStack: maxStack));
                }
                else
                {
                    // Items whose stack size the target can't report are logged and never moved in
                    // this phase.
                    Debug.LogError($"[{nameof(StorageInventoryUISystemBridge)}] {item.ItemDefinition}의 스택 사이즈를 찾지 못 했습니다.");
                }
            }

            return pendingQueue;
        }

        private void FillNewStacksByPendingQueue(
            ItemCollection currentCollection,
            ItemCollection targetCollection,
            SortedSet<(int amountPreview, uint itemId, int remainingAmount, int maxStack)> pendingQueue,
            ref bool hasMatch,
            ref bool outOfSpace)
        {
            // 2. 비어 있는 슬롯에 배치
            while (pendingQueue.Count > 0)
            {
                // Takes the largest pending batch and removes it before any re-add, so each item
                // ID has at most one entry at a time.
                var pending = pendingQueue.Max;
                pendingQueue.Remove(pending);
                var (batchAmount, itemId, remainingAmount, maxStack) = pending;

                int remainingMoveAmount = batchAmount;

                // 해당 아이템 적재 후 채워지지 않았으면 → 용량 도달(추가 배치 불가)로 표시
                bool isCapacityReached = false;
                bool movedAnyThisRound = false; // 이번 라운드에서 실제 이동 있었는지

                // PerformMove
                remainingMoveAmount = MoveByItemId(currentCollection, targetCollection, itemId, remainingMoveAmount,
                    ref hasMatch, ref isCapacityReached, ref movedAnyThisRound);

                // Moved amount is the batch minus what MoveByItemId couldn't place.
                int moveAmount = batchAmount - remainingMoveAmount;
                int nextRemaining = remainingAmount - moveAmount;

                // moveAmount == 0 또는 (이번 라운드에서 이동이 전혀 없었던 경우)는 한 배치로 희석하지 않는다.
                // 일부 배치만 가능한 부분 소진은 예외로 처리 (moveAmount > 0 && movedAnyThisRound == true)
                if (moveAmount == 0 || movedAnyThisRound == false)
                {
                    // A round that moves nothing drops the item for good. Only its capacity flag
                    // is kept, which also ends the loop once nothing fits.
                    outOfSpace |= isCapacityReached;
                    continue;
                }

                // Partly moved items are re-queued with their reduced remainder. For example, 21
                // moves 20, re-queues 1 and moves it next round. If only 8 fit, 13 are re-queued,
                // the next round moves 0, and the item is dropped. Each re-add follows a positive
                // move, so the loop ends.
                if (nextRemaining > 0)
                {
                    // 다음 배치 상한(maxStack)을 유지하여 다음 라운드의 amountPreview를 산출
                    int amountPreview = Mathf.Min(maxStack, nextRemaining);
                    if (amountPreview > 0)
                    {
                        pendingQueue.Add(new ValueTuple<int, uint, int, int>(amountPreview, itemId, nextRemaining, maxStack));
                    }
                }

                outOfSpace |= isCapacityReached;
            }
        }

        /// <summary>
        /// Pulls up to the requested amount from each matching source stack in turn and returns the
        /// amount still unplaced.
        /// </summary>
        private int MoveByItemId(ItemCollection currentCollection, ItemCollection targetCollection, uint itemId,
            int remainingMoveAmount, ref bool hasMatch, ref bool isCapacityReached,
            ref bool movedAnyThisRound)
        {
            foreach (var srcStack in CollectItemInfos(currentCollection))
            {
                if (srcStack.Item.ID != itemId)
                    continue;

                int moveAmount = Mathf.Min(remainingMoveAmount, srcStack.Amount);
                int movedAmount =
                    InventoryUtility.AddItem(targetCollection, new ItemInfo(moveAmount, srcStack));

                if (movedAmount > 0)
                {
                    // Only the accepted amount leaves the source, and only a positive move counts
                    // as a match.
                    currentCollection.RemoveItem(new ItemInfo(movedAmount, srcStack));
                    remainingMoveAmount -= movedAmount;
                    hasMatch = true;
                    movedAnyThisRound = true;
                }

                // 실제 이동량(movedAmount)이 요청량(moveAmount)보다 작으면 대상 인벤토리 용량 도달
                if (movedAmount < moveAmount)
                {
                    // A short add means the target is full for this item, so the remaining source
                    // stacks are not tried.
                    isCapacityReached = true;
                    break;
                }

                // Stops once the batch is fully placed.
                if (remainingMoveAmount <= 0)
                    break;
            }

            return remainingMoveAmount;
        }

        private List<ItemInfo> CollectItemInfos(ItemCollection itemCollection)
        {
            // Skips null and zero-amount stacks, so callers only ever see stacks that hold items.
            IReadOnlyList<ItemStack> itemStacks = itemCollection.GetAllItemStacks();
            var itemInfos = new List<ItemInfo>(itemStacks.Count);

            foreach (ItemStack itemStack in itemStacks)
            {
                if (itemStack == null || itemStack.Amount == 0)
                    continue;

                // Items go into a new list rather than the collection's own, so callers can add to
                // or remove from the collection while looping.
                itemInfos.Add(new ItemInfo(itemStack));
            }

            return itemInfos;
        }
    }
}
