/*
 * Drives the general inventory page: OnConnect accepts only DefaultInventoryPageOptions, keeps
 * them, subscribes to the equipment and item-info toggle inputs, picks the "default" layout and
 * hides the category and inventory HUD, and OnDisconnect undoes those steps. On every layout
 * change the presenter handlers are discarded and rebuilt, each bound to the matching collection
 * from the stored options, and the player inventory is selected. The two nested handlers hold the
 * per-presenter input rules: the inventory side supports sorting, dragging, a context menu and
 * closing the page, while the equipment side only opens a context menu or returns focus to the
 * inventory.
 */
#region Usings
using System.Collections.Generic;
using UnityEngine;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewInventory.Shared;
#endregion

namespace TalviNex.UI.NewInventory.Contents
{
    /// <summary>
    /// 일반적인 인벤토리 페이지를 설정하는 클래스입니다.
    /// </summary>
    public sealed class DefaultInventoryUISystemBridge : InventoryUISystemBridge
    {
        #region Fields
        /// <summary>
        /// Set in OnConnect and cleared in OnDisconnect; SetupPresenters and both handlers'
        /// IsItemAvailable read it with ?. so they still run while it is null.
        /// </summary>
        private DefaultInventoryPageOptions _options = null;
        /// <summary>
        /// Stays null when the current layout has no matching presenter;
        /// Page_ToggleEquipmentPressed needs both handlers to be non-null.
        /// </summary>
        private InventoryPresenterHandler<DefaultInventoryUISystemBridge> _playerInventoryHandler = null;
        private InventoryPresenterHandler<DefaultInventoryUISystemBridge> _playerEquipmentHandler = null;
        #endregion

        #region Inherited Implementation
        /// <summary>
        /// <inheritdoc/>
        /// <br/>
        /// DefaultInventoryPageOptions 유형을 요구합니다.
        /// </summary>
        public override string RequiredDataTypeName => "DefaultInventoryPageOptions";

        /// <inheritdoc/>
        protected override void OnConnect(IUIData viewData)
        {
            // A null or differently typed payload gives null here; the error is logged and nothing
            // is subscribed, laid out or hidden.
            var options = viewData as DefaultInventoryPageOptions;
            if (options == null)
            {
                Debug.LogError($"[{nameof(DefaultInventoryUISystemBridge)}] 지정 된 데이터 {viewData}는 {RequiredDataTypeName} 유형이 아닙니다.");
                return;
            }

            _options = options;

            // 조작 이벤트 연결
            UIContext.OnToggleEquipmentPressed += Page_ToggleEquipmentPressed;
            UIContext.OnToggleItemInfoPressed += Page_ToggleItemInfoPressed;
            
            // 페이지 레이아웃 설정 (프리펩)
            SetLayout("default");
            // HUD 숨기기
            UIContext.RequestHideHUD(HUDType.Category | HUDType.Inventory);
        }

        /// <inheritdoc/>
        protected override void OnDisconnect()
        {
            // 조작 이벤트 연결 해제
            UIContext.OnToggleEquipmentPressed -= Page_ToggleEquipmentPressed;
            // Removing a handler that was never added is a no-op for C# events, so this also holds
            // after an OnConnect that returned early on a bad payload.
            UIContext.OnToggleItemInfoPressed -= Page_ToggleItemInfoPressed;

            // 프리젠터의 이벤트 등록 해제
            UnloadPresenters();

            _options = null;

            // HUD 보이기
            UIContext.RequestShowHUD(HUDType.Category | HUDType.Inventory);
        }

        /// <inheritdoc/>
        protected override void OnLayoutChanged()
        {
            // 프리젠터의 이벤트 등록 해제
            UnloadPresenters();

            // 프리젠터 설정
            SetupPresenters();

            // 기본 위치 설정
            SelectInventory(UIContext.PlayerInventoryPresenter);
        }

        /// <summary>
        /// Builds handlers against the presenters of the current layout; a presenter missing from
        /// the layout leaves its field null because UnloadPresenters has just cleared it, and with
        /// no stored options the collections are bound as null.
        /// </summary>
        private void SetupPresenters()
        {
            var playerInventoryPresenter = UIContext.PlayerInventoryPresenter;
            var playerEquipmentPresenter = UIContext.PlayerEquipmentPresenter;

            // 프리젠터, 인벤토리 묶기
            if (playerInventoryPresenter != null)
            {
                _playerInventoryHandler = new PlayerInventoryHandler(this, playerInventoryPresenter);
                _playerInventoryHandler.BindItemCollection(_options?.PlayerInventoryItemCollection);
            }

            if (playerEquipmentPresenter != null)
            {
                _playerEquipmentHandler = new PlayerEquipmentHandler(this, playerEquipmentPresenter);
                _playerEquipmentHandler.BindItemCollection(_options?.PlayerEquipmentItemCollection);
            }

            // 프리젠터, 화폐 묶기
            BindToAllPlayerCurrencyPresenters(_options?.PlayerCurrencyCollection);
        }

        /// <summary>
        /// Disposes before nulling so each old handler can release its presenter events; it runs
        /// first on every layout change, so handlers from the previous layout are not left live
        /// beside the new ones.
        /// </summary>
        private void UnloadPresenters()
        {
            _playerInventoryHandler?.Dispose();
            _playerEquipmentHandler?.Dispose();

            _playerInventoryHandler = null;
            _playerEquipmentHandler = null;

            UnbindAllPlayerCurrencyPresenters();
        }
        #endregion

        #region Used for calling
        private void Page_ToggleItemInfoPressed()
        {
            UIContext.ShowItemInfo = !UIContext.ShowItemInfo;
        }

        /// <summary>
        /// 인벤토리, 장비 창을 선택하는 조작이 입력되었을 때 실행됩니다.
        /// </summary>
        private void Page_ToggleEquipmentPressed()
        {
            // Switching focus is ignored while a context menu is open, so the menu keeps the
            // input.
            if (ContextMenuPresenter.IsShowing)
                return;

            if (_playerInventoryHandler == null || _playerEquipmentHandler == null)
                return;

            IInventoryPresenter presenter = null;

            // Trace: inventory selected and not dragging picks equipment; equipment selected picks
            // inventory; inventory selected while dragging fails the first test and the equipment
            // test is false, so presenter stays null and the drag keeps focus; with neither
            // selected nothing happens.
            if (_playerInventoryHandler.IsSelected && !_playerInventoryHandler.IsDragging)
                presenter = UIContext.PlayerEquipmentPresenter;
            else
            if (_playerEquipmentHandler.IsSelected)
                presenter = UIContext.PlayerInventoryPresenter;

            // Returning here also skips the prompt animation, so it plays only for an actual
            // switch.
            if (presenter == null)
                return;

            // 조작 액션 프롬프트 애니메이션 재생
            PlayToggleEquipmentActionPromptAnimation();

            // 인벤토리 선택
            SelectInventory(presenter);
        }
        #endregion

        #region Inner Interface Implementation
        /// <summary>
        /// <see cref="DefaultInventoryUISystemBridge"/>의 <see cref="PlayerEquipmentPresenterHandler{TContext}"/> 구현 클래스입니다.
        /// </summary>
        public class PlayerEquipmentHandler : PlayerEquipmentPresenterHandler<DefaultInventoryUISystemBridge>
        {
            #region Constructors
            public PlayerEquipmentHandler(DefaultInventoryUISystemBridge context, IInventoryPresenter presenter) : base(context, presenter)
            {
            }
            #endregion

            #region Inherited Implementation
            /// <inheritdoc/>
            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                // A tap on an equipment slot only opens the context menu for that index; the other
                // input callbacks here are empty, so equipment slots can't be dragged or
                // batch-moved.
                RequestOpenContextMenu(submittedIndex);
            }

            /// <inheritdoc/>
            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnCancel()
            {
                // Cancel on the equipment side returns focus to the inventory instead of closing
                // the page; only the inventory handler's OnCancel closes it.
                SystemBridge.SelectInventory(UIContext.PlayerInventoryPresenter);
            }

            /// <inheritdoc/>
            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnBatchMove()
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnMoveAllToCurrent()
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override bool IsItemAvailable(Opsive.UltimateInventorySystem.Core.DataStructures.ItemStack predicateTarget)
            {
                // Without an OnPredicateAvailableItem callback every item counts as available; the
                // callback is told PlayerEquipment so one delegate can treat the two collections
                // differently.
                var predicateCoallback = SystemBridge._options?.OnPredicateAvailableItem;
                if (predicateCoallback == null)
                    return true;

                return predicateCoallback.Invoke(InventoryPageOptions.InventoryType.PlayerEquipment, predicateTarget);
            }
            #endregion
        }

        /// <summary>
        /// <see cref="DefaultInventoryUISystemBridge"/>의 <see cref="PlayerInventoryPresenterHandler{TContext}"/> 구현 클래스입니다.
        /// </summary>
        public class PlayerInventoryHandler : PlayerInventoryPresenterHandler<DefaultInventoryUISystemBridge>
        {
            #region Constructors
            public PlayerInventoryHandler(DefaultInventoryUISystemBridge context, IInventoryPresenter presenter) : base(context, presenter)
            {
                // Sorting, the toggle-equipment prompt and the wish icon are turned on only for
                // the inventory handler; the equipment handler sets none of them.
                IsSortAvailable = true;

                InputPrompts = new List<InventoryInputPrompt>
                {
                    new InventoryInputPrompt
                    {
                        // The prompt pairs the manager's toggle-equipment icon with the context's
                        // toggle-equipment input action.
                        ActionIcon = SystemBridge.Manager.ActionIcon_ToggleEquipment,
                        InputActionReference = UIContext.ToggleEquipmentActionReference,
                    }
                };

                DisplayWishIcon = true;
            }
            #endregion

            #region Inherited Implementation
            /// <inheritdoc/>
            protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
            {
                // While dragging, moving over other slots does not refresh the item information.
                if (IsDragging)
                    return;

                UpdateItemInformationByIndex(selectedIndex);
            }

            /// <inheritdoc/>
            protected override void OnTapSubmit(ItemCollection dataSource, int submittedIndex)
            {
                // 드래그 중이라면 드래그를 종료합니다.
                if (IsDragging)
                {
                    // A tap during a drag is taken as the drop, not as a request for the context
                    // menu.
                    EndDrag();
                    return;
                }

                RequestOpenContextMenu(submittedIndex);
            }

            /// <inheritdoc/>
            protected override void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex)
            {
                // 비어있는 슬롯이면 아무 일도 일어나지 않음
                if (UIContext.ContextMenuPresenter.IsShowing || IsDragging || IsEmptySlot(holdPerformedIndex))
                    return;

                BeginDrag();
            }

            /// <inheritdoc/>
            protected override void OnCancel()
            {
                // 메뉴창이 지금 열려있다면 아무 일도 일어나지 않음
                if (SystemBridge.ContextMenuPresenter.IsShowing)
                    return;

                // 드래그 중이었다면 드래그를 취소합니다.
                if (IsDragging)
                {
                    // Cancel during a drag only undoes the drag, so a second cancel is needed to
                    // close the page.
                    CancelDrag();
                    return;
                }

                // 그렇지 않다면 페이지를 닫습니다.
                UIContext.ClosePage();
            }

            /// <summary>
            /// Drag start and end swap the page prompts between the dragging set and the normal
            /// player-inventory set supplied by the bridge.
            /// </summary>
            protected override void OnDragBegin(ItemCollection dataSource, int selectedIndex)
            {
                // 조작 액션 프롬프트를 드래그 중, 타입으로 설정
                UIContext.SetInputPrompts(SystemBridge.PageInputPromptOptions_DraggingItem);
            }

            /// <inheritdoc/>
            protected override void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex)
            {
                // 조작 액션 프롬프트를 드래그 중이 아닐 때, 타입으로 설정
                UIContext.SetInputPrompts(SystemBridge.PageInputPromptOptions_PlayerInventory);

                // The origin slot is refreshed before the same-slot check, so dropping an item
                // back where it began still updates the information.
                UpdateItemInformationByIndex(dragFromIndex);

                if (dragFromIndex == dragToIndex)
                    return;                

                // Both stacks are read before the collection changes, since the swap or removal
                // below alters what these indexes hold.
                var from = GetItemStackByIndex(dragFromIndex);
                var to = GetItemStackByIndex(dragToIndex);

                var fromItemInfo = new ItemInfo(from);
                var toItemInfo = new ItemInfo(to);

                if (dataSource is ItemSlotCollection itemSlotCollection)
                {
                    // 비어있거나 분리 불가능한 경우 일반적인 방식으로 이동합니다.
                    if (IsEmptySlot(dragToIndex) ||
                        !Opsive.UltimateInventorySystem.Core.Item.AreStackableEquivalent(fromItemInfo.Item, toItemInfo.Item))
                    {
                        // Trace: dragging a potion onto an empty slot or onto a sword swaps the
                        // two slots whole; only a drop onto a stackable-equivalent stack goes on
                        // to the remove-and-add merge below.
                        itemSlotCollection.SwapItemSlot(dragFromIndex, dragToIndex);
                        return;
                    }

                    // 그렇지 않다면 분리를 수행하고 이동시킵니다.
                    // 원래 위치에서 이동시킬 수량만큼 제거합니다.
                    var fromInfo = itemSlotCollection.RemoveItem(dragFromIndex, fromItemInfo.Amount);
                    // 제거한 아이템을 이동시키고 남은 아이템을 얻습니다.
                    var leftInfo = itemSlotCollection.AddItem(fromInfo, dragToIndex);
                    // 이동을 실패하여 남은 아이템은 원래 위치로 이동합니다.
                    if (leftInfo.Amount != fromInfo.Amount)
                    {
                        // AddItem returns what the target slot accepted, so movedAmount is the part
                        // left over, for example 10 taken with 7 accepted gives 3, and that amount
                        // is then added back to the origin slot.
                        var movedAmount = fromInfo.Amount - leftInfo.Amount;
                        itemSlotCollection.AddItem(new ItemInfo(movedAmount, fromInfo), dragFromIndex);
                    }
                }
                else if (dataSource is FixedSizeItemCollection fixedSizeItemCollection)
                {
                    // Fixed-size collections use the library's static Move with this collection as
                    // both source and target, with no merge branch here.
                    FixedSizeItemCollection.Move(fixedSizeItemCollection, dragFromIndex, fixedSizeItemCollection, dragToIndex);
                }
                else
                {
                    // Other collection types are left unchanged and the destination's information
                    // is not refreshed.
                    return;
                }

                // Reached only after a merge or a fixed-size move; the swap branch returns
                // earlier, leaving the information on the origin index.
                UpdateItemInformationByIndex(dragToIndex);
            }

            /// <inheritdoc/>
            protected override void OnBatchMove()
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override void OnMoveAllToCurrent()
            {
                // Do nothing
            }

            /// <inheritdoc/>
            protected override bool IsItemAvailable(Opsive.UltimateInventorySystem.Core.DataStructures.ItemStack predicateTarget)
            {
                var predicateCoallback = SystemBridge._options?.OnPredicateAvailableItem;
                if (predicateCoallback == null)
                    return true;

                // Same rule as the equipment handler, but the callback is told PlayerInventory.
                return predicateCoallback.Invoke(InventoryPageOptions.InventoryType.PlayerInventory, predicateTarget);
            }

            /// <inheritdoc/>
            protected override IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(int index, ItemStack targetStack)
            {
                // The menu is built lazily: use first when offered, then drop, and the cancel
                // entry always last, so an item with neither action still gets a one-entry menu.
                if (TryGetDefaultUseAction(targetStack, out var actionOfUse))
                    yield return actionOfUse;

                if (TryGetDefaultDropAction(targetStack, out var actionOfDrop))
                    yield return actionOfDrop;

                yield return DefaultContextMenuCancelAction;
            }
            #endregion
        }
        #endregion
    }
}
