/*
 * Runs a paused, full-screen page where the player moves item stacks between their own collection
 * and a second receiving collection. OnConnect checks the view data, shows the title, subscribes
 * to two toggle inputs, requests the "basic-item-receiver" layout, hides the HUD and pauses. When
 * the layout changes, the two presenter handlers are rebuilt and player currency is bound. Each
 * nested handler builds context-menu actions that move a stack into the other collection, capped
 * by what the destination accepts, then fires OnPutIn or OnPutOut when something moved.
 * OnDisconnect undoes the subscriptions, disposes the handlers, shows the HUD and resumes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;

using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.NewInventory.Shared;

using static Opsive.UltimateInventorySystem.Core.InventoryCollections.ItemCollection;
using System;


namespace TalviNex.UI.NewInventory.Contents
{
    /// <summary>
    /// Extends the shared page options with two parameterless callbacks for putting items in and
    /// taking them out.
    /// </summary>
    [System.Serializable]
    public class StorageInventoryPageOptions : InventoryPageOptions
    {
        public Action OnPutIn;
        public Action OnPutOut;
    }

    /// <summary>
    /// Drives both inventory panes of the receiver page and shares its options, title check and
    /// capacity helpers with the two nested handlers.
    /// </summary>
    public sealed class BasicItemReceiverInventoryUISystemBridge : InventoryUISystemBridge
    {
        /// <summary>
        /// Null until OnConnect receives data of the required type; read by both nested handlers
        /// through SystemBridge.
        /// </summary>
        private BasicItemReceiverInventoryPageOptions _options;

        /// <summary>
        /// Returned by the PageInputPromptOptions_PlayerInventory override below.
        /// </summary>
        [SerializeField]
        private InventoryPageInputPromptOptions _playerInventoryInputPromptOptions;

        /// <summary>
        /// Returned by the PageInputPromptOptions_TradingInventory override below.
        /// </summary>
        [SerializeField]
        private InventoryPageInputPromptOptions _tradingInventoryInputPromptOptions;

        /// <summary>
        /// Reference title: wish icons are shown only when the page title points at this same table
        /// entry.
        /// </summary>
        [SerializeField]
        private LocalizedString _presentTitleLocalizedString;

        /// <summary>
        /// Also printed in the error logged when OnConnect gets data of another type.
        /// </summary>
        public override string RequiredDataTypeName => "BasicItemReceiverInventoryPageOptions";

        public override InventoryPageInputPromptOptions PageInputPromptOptions_PlayerInventory => _playerInventoryInputPromptOptions;

        public override InventoryPageInputPromptOptions PageInputPromptOptions_TradingInventory => _tradingInventoryInputPromptOptions;

        /// <summary>
        /// Created in SetupPresenters and set back to null in UnloadPresenters; left null when the
        /// matching presenter is missing.
        /// </summary>
        private InventoryPresenterHandler<BasicItemReceiverInventoryUISystemBridge> _playerInventoryHandler;
        private InventoryPresenterHandler<BasicItemReceiverInventoryUISystemBridge> _tradingInventoryHandler;

        [SerializeField]
        private LocalizeStringEvent _tableTitleText;

        /// <summary>
        /// True only when options exist and the title's table reference and entry reference both
        /// equal those of the reference title. Handlers read it once in their constructors, so it
        /// reflects the options at layout time.
        /// </summary>
        private bool _displayWishIcons => _options?.TableTitle != null && 
                                            _options.TableTitle.TableReference.Equals(_presentTitleLocalizedString.TableReference) && 
                                            _options.TableTitle.TableEntryReference.Equals(_presentTitleLocalizedString.TableEntryReference);

        protected override void OnConnect(IUIData viewData)
        {
            // On a type mismatch it logs and returns before any subscription, HUD request or
            // pause, and _options keeps its previous value.
            if (viewData is not BasicItemReceiverInventoryPageOptions options)
            {
                Debug.LogError($"[{nameof(BasicItemReceiverInventoryUISystemBridge)}] 지정 된 데이터 {viewData}는 {RequiredDataTypeName} 유형이 아닙니다.");
                return;
            }
            _options = options;

            // The page title comes from the options, so the title is whatever table entry the
            // caller chose.
            _tableTitleText.StringReference = _options.TableTitle;

            // Subscribed here and removed in OnDisconnect; the two must stay paired or a toggle
            // press would be handled twice.
            UIContext.OnToggleItemInfoPressed += Page_ToggleItemInfoPressed;
            UIContext.OnToggleTradingInventoryPressed += Page_ToggleTradingInventoryPressed;

            SetLayout("basic-item-receiver");

            // HUD 가림 요청.
            UIContext.RequestHideHUD(HUDType.All);

            // 일시 정지.
            PauseController.Pause(PauseType.Full, new PauseResumeExecuteInfo(this));
        }

        /// <summary>
        /// OnClose runs first, while _options is still set.
        /// </summary>
        protected override void OnDisconnect()
        {
            _options?.OnClose?.Invoke();

            UIContext.OnToggleItemInfoPressed -= Page_ToggleItemInfoPressed;
            UIContext.OnToggleTradingInventoryPressed -= Page_ToggleTradingInventoryPressed;

            // Handlers are disposed before the HUD is shown again.
            UnloadPresenters();

            // HUD 가림 요청 취소.
            UIContext.RequestShowHUD(HUDType.All);

            // 일시 정지 취소.
            PauseController.Resume(PauseType.Full, new PauseResumeExecuteInfo(this));
        }

        /// <summary>
        /// Old handlers are released before new ones are made, so no stale handler stays bound to a
        /// presenter; focus then starts on the player pane.
        /// </summary>
        protected override void OnLayoutChanged()
        {
            UnloadPresenters();

            // 인벤토리.
            SetupPresenters();

            SelectInventory(UIContext.PlayerInventoryPresenter);
        }

        /// <summary>
        /// Each handler is made only when its presenter exists; if _options is null the collections
        /// passed are null.
        /// </summary>
        private void SetupPresenters()
        {
            if (UIContext.PlayerInventoryPresenter != null)
            {
                _playerInventoryHandler = new PlayerInventoryHandler(this, UIContext.PlayerInventoryPresenter);
                _playerInventoryHandler.BindItemCollection(_options?.PlayerInventoryItemCollection);
            }

            if (UIContext.TradingInventoryPresenter != null)
            {
                _tradingInventoryHandler = new TradingInventoryHandler(this, UIContext.TradingInventoryPresenter);
                _tradingInventoryHandler.BindItemCollection(_options?.TradingInventoryItemCollection);
            }

            // 소지금.
            BindToAllPlayerCurrencyPresenters(_options?.PlayerCurrencyCollection);
        }

        /// <summary>
        /// Nulling the fields makes a second call harmless and makes the focus toggle return early
        /// until handlers are rebuilt.
        /// </summary>
        private void UnloadPresenters()
        {
            _playerInventoryHandler?.Dispose();
            _tradingInventoryHandler?.Dispose();

            _playerInventoryHandler = null;
            _tradingInventoryHandler = null;

            // 소지금.
            UnbindAllPlayerCurrencyPresenters();
        }

        /// <summary>
        /// Flips the shared item-info visibility flag on each press.
        /// </summary>
        private void Page_ToggleItemInfoPressed()
        {
            // 아이템 정보 표시 상태.
            UIContext.ShowItemInfo = !UIContext.ShowItemInfo;
        }

        /// <summary>
        /// Moves focus between the two panes; ignored while the context menu is open, if either
        /// handler is missing, or during a drag from either pane.
        /// </summary>
        private void Page_ToggleTradingInventoryPressed()
        {
            if (ContextMenuPresenter.IsShowing) return;

            if (_playerInventoryHandler == null || _tradingInventoryHandler == null) return;

            if (_playerInventoryHandler.IsDragging || _tradingInventoryHandler.IsDragging)
            {
                // 드래그 중엔 이동 불가.
                return;
            }

            if (_tradingInventoryHandler.IsSelected)
            {
                SelectInventory(UIContext.PlayerInventoryPresenter);
            }
            else
            {
                SelectInventory(UIContext.TradingInventoryPresenter);
            }
        }

        /// <summary>
        /// False for a null stack or an amount of at most 1; otherwise true only when the
        /// destination can take more than one. Example: a stack of 5 into a collection that accepts
        /// 3 gives true, and the quantity picker then tops out at 3; if it accepts only 1, false
        /// and a single move action is offered.
        /// </summary>
        private bool CanSelectNumber(ItemStack targetStack, ItemCollection collection)
        {
            if ((targetStack?.Amount ?? 0) <= 1) return false;
            return CanAddItem(targetStack, collection) > 1;
        }

        /// <summary>
        /// Wraps the stack in an ItemInfo and returns the count InventoryUtility reports the
        /// collection can take.
        /// </summary>
        private int CanAddItem(ItemStack targetStack, ItemCollection collection)
        {
            return InventoryUtility.CanAddItem(new ItemInfo(targetStack), collection);
        }

        /// <summary>
        /// Handles the player pane; sorting is enabled here and not in the other pane.
        /// </summary>
        public class PlayerInventoryHandler : PlayerInventoryPresenterHandler<BasicItemReceiverInventoryUISystemBridge>
        {
            public PlayerInventoryHandler(BasicItemReceiverInventoryUISystemBridge context, IInventoryPresenter presenter) : base(context, presenter)
            {
                IsSortAvailable = true;
                DisplayWishIcon = context._displayWishIcons;
            }

            /// <summary>
            /// While dragging, the info panel is not updated for the hovered slot.
            /// </summary>
            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                if (IsDragging)
                {
                    return;
                }

                UpdateItemInformationByIndex(selectedIndex);
            }

            /// <summary>
            /// A tap during a drag ends the drag instead of opening a menu.
            /// </summary>
            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                if (IsDragging)
                {
                    EndDrag();
                    return;
                }

                ItemStack targetItemStack = GetItemStackByIndex(submittedIndex);
                // Empty slots open nothing.
                if (targetItemStack.Item == null) return;

                // Stacks rejected by the options predicate show a message instead of a menu.
                if (IsItemAvailable(targetItemStack) == false)
                {
                    base.SystemBridge.NotifySystemMessage(SystemBridge.LocalizedString_SystemMessage_SlotNotAvailable);
                    return;
                }

                RequestOpenContextMenu(submittedIndex);
            }

            /// <summary>
            /// Hold submit does nothing on this page.
            /// </summary>
            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
            }
            
            /// <summary>
            /// Cancel order: an open menu blocks it, then an active drag is cancelled, and only
            /// then is the page closed.
            /// </summary>
            protected override void OnCancel()
            {
                if (SystemBridge.ContextMenuPresenter.IsShowing)
                {
                    return;
                }

                if (IsDragging)
                {
                    CancelDrag();
                    return;
                }

                UIContext.ClosePage();
            }

            /// <summary>
            /// Batch move and move-all are not offered here.
            /// </summary>
            protected override void OnBatchMove()
            {
            }

            protected override void OnMoveAllToCurrent()
            {
            }

            /// <summary>
            /// With no predicate in the options every stack counts as available; otherwise the
            /// predicate decides, told that the player pane is asking.
            /// </summary>
            protected override bool IsItemAvailable(ItemStack predicateTarget)
            {
                var onPredicate = base.SystemBridge._options?.OnPredicateAvailableItem;
                if (onPredicate == null)
                {
                    return true;
                }

                return onPredicate.Invoke(InventoryPageOptions.InventoryType.PlayerInventory, predicateTarget);
            }

            /// <summary>
            /// Drag begin and end do nothing on this page.
            /// </summary>
            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
            }

            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
            }

            /// <summary>
            /// When a quantity can be chosen, the menu offers Move All plus a quantity action;
            /// otherwise a single Place action. Cancel always comes last.
            /// </summary>
            protected override IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(int index, ItemStack targetStack)
            {
                if (base.SystemBridge.CanSelectNumber(targetStack, base.SystemBridge._options.TradingInventoryItemCollection))
                {
                    yield return CreateMoveAction(targetStack, base.SystemBridge.LocalizedString_ContextMenu_MoveAll, false);
                    // The quantity action gets no label text.
                    var action = CreateMoveAction(targetStack, null, true);

                    // 수량 지정하기 버튼은 갯수 상관 없이 항상 표시되어야 한다.
                    action.ShowAlwaysNumber = true;

                    yield return action;
                }
                else
                {
                    yield return CreateMoveAction(targetStack, base.SystemBridge.LocalizedString_ContextMenu_Place, false);
                }

                yield return base.DefaultContextMenuCancelAction;
            }

            /// <summary>
            /// The number picker's maximum is the destination's capacity; a plain move uses the
            /// full stack amount. Example: 10 items, destination accepts 4, so the picker allows up
            /// to 4 while Move All asks for 10.
            /// </summary>
            private ContextMenuAction CreateMoveAction(ItemStack originItemStack, string displayText, bool requiresNumber)
            {
                var options = base.SystemBridge._options;
                var maximumAdjustableValue = requiresNumber 
                                            ? base.SystemBridge.CanAddItem(originItemStack, options.TradingInventoryItemCollection) 
                                            : originItemStack.Amount;

                return new ContextMenuAction
                {
                    DisplayText = displayText,
                    RequiresNumber = requiresNumber,
                    MaximumAdjustableValue = maximumAdjustableValue,
                    Callback = sender =>
                    {
                        // The move runs inside PerformDefaultContextMenuCancel, with the amount
                        // read from the picker only when a number was required.
                        PerformDefaultContextMenuCancel(() =>
                        {
                            var amount = requiresNumber ? sender.AdjustedValue : originItemStack.Amount;
                            // Any positive result from MoveItemTo counts as success and fires
                            // OnPutIn; zero shows the trading-slot message.
                            if (Presenter.MoveItemTo(originItemStack, amount, options.TradingInventoryItemCollection) > 0)
                            {
                                options.OnPutIn?.Invoke();
                            }
                            else
                            {
                                base.SystemBridge.NotifySystemMessage(SystemBridge.LocalizedString_SystemMessage_NotEnoughTradingInventorySlot);
                            }
                        });
                    }
                };
            }
        }

        /// <summary>
        /// Handles the receiving pane; it has no sorting, no drag checks and no availability
        /// predicate.
        /// </summary>
        public class TradingInventoryHandler : TradingInventoryPresenterHandler<BasicItemReceiverInventoryUISystemBridge>
        {
            public TradingInventoryHandler(BasicItemReceiverInventoryUISystemBridge context, IInventoryPresenter presenter) : base(context, presenter)
            {
                DisplayWishIcon = context._displayWishIcons;
            }

            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                UpdateItemInformationByIndex(selectedIndex);
            }

            /// <summary>
            /// Unlike the player pane, a tap opens the menu without checking for an empty slot or
            /// availability.
            /// </summary>
            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                RequestOpenContextMenu(submittedIndex);
            }

            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
            }

            /// <summary>
            /// An open menu blocks cancel; otherwise the page closes.
            /// </summary>
            protected override void OnCancel()
            {
                if (SystemBridge.ContextMenuPresenter.IsShowing)
                {
                    return;
                }

                UIContext.ClosePage();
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

            /// <summary>
            /// Same menu shape as the player pane, but the capacity check targets the player
            /// collection and the single action is labelled Remove.
            /// </summary>
            protected override IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(int index, ItemStack targetStack)
            {
                if (base.SystemBridge.CanSelectNumber(targetStack, base.SystemBridge._options.PlayerInventoryItemCollection))
                {
                    yield return CreateMoveAction(targetStack, base.SystemBridge.LocalizedString_ContextMenu_MoveAll, false);
                    var action = CreateMoveAction(targetStack, null, true);

                    // 수량 지정하기 버튼은 갯수 상관 없이 항상 표시되어야 한다.
                    action.ShowAlwaysNumber = true;

                    yield return action;
                }
                else
                {
                    yield return CreateMoveAction(targetStack, base.SystemBridge.LocalizedString_ContextMenu_Remove, false);
                }

                yield return base.DefaultContextMenuCancelAction;
            }

            /// <summary>
            /// Moves the stack back into the player collection, capped by that collection's
            /// capacity when a number is required.
            /// </summary>
            private ContextMenuAction CreateMoveAction(ItemStack originItemStack, string displayText, bool requiresNumber)
            {
                var options = base.SystemBridge._options;

                return new ContextMenuAction
                {
                    DisplayText = displayText,
                    RequiresNumber = requiresNumber,
                    MaximumAdjustableValue = requiresNumber ? base.SystemBridge.CanAddItem(originItemStack, options.PlayerInventoryItemCollection) : originItemStack.Amount,
                    Callback = sender =>
                    {
                        PerformDefaultContextMenuCancel(() =>
                        {
                            var amount = requiresNumber ? sender.AdjustedValue : originItemStack.Amount;
                            // A positive moved count fires OnPutOut; otherwise the player-slot
                            // message is shown.
                            if (Presenter.MoveItemTo(originItemStack, amount, options.PlayerInventoryItemCollection) > 0)
                            {
                                options.OnPutOut?.Invoke();
                            }
                            else
                            {
                                Notify(base.SystemBridge.LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot);
                            }
                        });
                    }
                };
            }

            /// <summary>
            /// Sends the message straight through the notification center at high priority, where
            /// the player pane goes through the bridge's NotifySystemMessage.
            /// </summary>
            private void Notify(string systemMessage)
            {
                NotificationCenter.Notify<SystemMessageFormat>(NotificationPath.SystemMessage, Priority.High, new SystemMessageFormat(systemMessage));
            }
        }
    }
}
