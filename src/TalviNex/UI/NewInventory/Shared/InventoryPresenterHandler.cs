/*
 * Wraps one inventory grid presenter together with the system bridge that owns the page. The
 * constructor stores both and calls Connect, which subscribes the abstract and virtual handler
 * methods to the presenter's events and installs its slot-update callback and availability
 * predicate. Dispose clears the presenter's feature flags and prompts, unbinds its collection and
 * then detaches everything. Subclasses supply selection, submit, drag and context-menu content.
 * RequestOpenContextMenu records the targeted slot in _contextedCursorIndex and refreshes the
 * grid, so OnAfterInventorySlotUpdated keeps that slot highlighted until RequestCloseContextMenu
 * resets it. The factory helpers wrap item action sets in menu actions whose callbacks reselect
 * this grid, run the action and close the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.Exchange.InventoryCollections;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex.UI.NewInventory.Shared
{
    /// <summary>
    /// Base for one grid on an inventory page; TSystemBridge gives subclasses typed access to their
    /// page's bridge.
    /// </summary>
    public abstract class InventoryPresenterHandler<TSystemBridge> : IDisposable where TSystemBridge : InventoryUISystemBridge
    {
        public TSystemBridge SystemBridge { get; private set; }
        public IInventoryPresenter Presenter { get; private set; }

        /// <summary>
        /// Read through the bridge on every access rather than cached, so it follows whatever page
        /// context the bridge currently holds.
        /// </summary>
        public IInventoryPagePresenter UIContext => SystemBridge.UIContext;
        public IInventoryGridPresenter ItemSlotsPresenter => Presenter?.ItemSlotsPresenter;
        public IInventoryInputPromptListPresenter InputPromptListPresenter => Presenter?.InputPromptListPresenter;

        /// <summary>
        /// Unlike the two properties above, this and the forwarding properties below dereference
        /// Presenter without a null check.
        /// </summary>
        public ItemCollection ItemCollection => Presenter.ItemCollection;

        /// <summary>
        /// These properties keep no state of their own; every get and set goes straight to the
        /// presenter.
        /// </summary>
        public int CustomMaxSlotCount { get => Presenter.CustomMaxSlotCount; set => Presenter.CustomMaxSlotCount = value; }
        public int SelectedIndex { get => Presenter.SelectedIndex; set => Presenter.SelectedIndex = value;  }
        public List<InventoryInputPrompt> InputPrompts { get => Presenter.InputPrompts; set => Presenter.InputPrompts = value; }
        public bool IsSortAvailable { get => Presenter.IsSortAvailable; set => Presenter.IsSortAvailable = value; }
        public bool IsBatchMoveAvailable { get => Presenter.IsBatchMoveAvailable; set => Presenter.IsBatchMoveAvailable = value; }
        public bool IsMoveAllToCurrentAvailable { get => Presenter.IsMoveAllToCurrentAvailable; set => Presenter.IsMoveAllToCurrentAvailable = value; }

        public bool IsDragging => Presenter.IsDragging;
        public bool IsSelected => Presenter.IsSelected;

        /// <summary>
        /// When true, each slot update with a non-null stack asks the bridge's wish-list manager
        /// whether the item's definition is wished for.
        /// </summary>
        public bool DisplayWishIcon;

        /// <summary>
        /// Index of the slot whose context menu is open, or -1 for none. It is compared with each
        /// slot's Index during refresh.
        /// </summary>
        protected int _contextedCursorIndex = -1;

        /// <summary>
        /// Connect is virtual and called here, so an override runs before the derived constructor's
        /// body has executed.
        /// </summary>
        public InventoryPresenterHandler(TSystemBridge systemBridge, IInventoryPresenter presenter)
        {
            SystemBridge = systemBridge;
            Presenter = presenter;
            Connect();
        }

        /// <summary>
        /// Events are added with +=, but the slot callback and predicate are plain assignments, so
        /// they replace whatever another owner installed on the same presenter.
        /// </summary>
        protected virtual void Connect()
        {
            // Selected Callback
            Presenter.OnSelect += OnSelect;

            // tap, hold submit Callback
            Presenter.OnTapSubmit += OnTapSubmit;
            Presenter.OnHoldSubmit += OnHoldSubmit;

            // cancel Callback
            Presenter.OnCancel += OnCancel;

            // drag Callback
            Presenter.OnDragBegin += OnDragBegin;
            Presenter.OnDragEnd += OnDragEnd;

            // sort Callback
            Presenter.OnSorted += OnSorted;

            // batch move Callback
            Presenter.OnBatchMove += OnBatchMove;

            // move all to current Callback
            Presenter.OnMoveAllToCurrent += OnMoveAllToCurrent;

            // update slot Callback
            Presenter.AfterInventorySlotUpdatedCallback = OnAfterInventorySlotUpdated;

            // item enabling checker
            Presenter.PredicateAvailableItemMethod = IsItemAvailable;

        }

        /// <summary>
        /// Undoes Connect in the same order; it is only called from Dispose.
        /// </summary>
        protected virtual void Disconnect()
        {
            // Any active drag is cancelled first, while the drag callbacks are still attached, so
            // the presenter is not left mid-drag after this handler lets go.
            if (Presenter.IsDragging)
                Presenter.CancelDrag();

            // Selected Callback
            Presenter.OnSelect -= OnSelect;

            // tap, hold submit Callback
            Presenter.OnTapSubmit -= OnTapSubmit;
            Presenter.OnHoldSubmit -= OnHoldSubmit;

            // cancel Callback
            Presenter.OnCancel -= OnCancel;

            // drag Callback
            Presenter.OnDragBegin -= OnDragBegin;
            Presenter.OnDragEnd -= OnDragEnd;

            // sort Callback
            Presenter.OnSorted -= OnSorted;

            // batch move Callback
            Presenter.OnBatchMove -= OnBatchMove;

            // move all to current Callback
            Presenter.OnMoveAllToCurrent -= OnMoveAllToCurrent;

            // slot update cb
            Presenter.AfterInventorySlotUpdatedCallback = null;

            // item enabling checker
            Presenter.PredicateAvailableItemMethod = null;

        }

        #region Callback Base

        /// <summary>
        /// Subclasses push the item at this index into the page's item-info panel; the shown
        /// overrides do nothing unless this grid is selected.
        /// </summary>
        protected abstract void UpdateItemInformationByIndex(int targetIndex);

        // Selected Callback abstract
        protected abstract void OnSelect(ItemCollection dataSource, int selectedIndex);

        // tap, hold submit Callback abstract
        protected abstract void OnTapSubmit(ItemCollection dataSource, int submittedIndex);
        protected abstract void OnHoldSubmit(ItemCollection dataSource, int holdPerformedIndex);

        // cancel Callback abstract
        protected abstract void OnCancel();

        // drag Callback abstract
        protected abstract void OnDragBegin(ItemCollection dataSource, int selectedIndex);

        protected abstract void OnDragEnd(ItemCollection dataSource, int dragFromIndex, int dragToIndex);

        // batch move Callback abstract
        protected abstract void OnBatchMove();

        // move all to current Callback abstract
        protected abstract void OnMoveAllToCurrent();

        /// <summary>
        /// Does nothing if a menu is already showing, the slot is empty or the subclass offers no
        /// actions. Otherwise it anchors the menu on the slot's transform and switches the page
        /// prompts to the context-menu set.
        /// </summary>
        protected void RequestOpenContextMenu(int targetIndex)
        {
            if (UIContext.ContextMenuPresenter.IsShowing)
                return;

            if (IsEmptySlot(targetIndex))
                return;

            var itemSlotTransform = GetItemSlotTransformByModelIndex(targetIndex);
            var targetItemStack = GetItemStackByIndex(targetIndex);
            var contextMenuActions = GetContextMenuActionsByItemStack(targetIndex, targetItemStack);
            // Count() runs the deferred iterator just to test for emptiness. The same
            // unmaterialized enumerable goes to Open, so any enumeration there runs
            // OnGetContextMenuActionsByItemStack again.
            if (contextMenuActions.Count() == 0)
                return;

            UIContext.ContextMenuPresenter.Open(itemSlotTransform, contextMenuActions);
            // Subclasses yield DefaultContextMenuCancelAction last, which is what makes this call
            // map cancel input to it.
            UIContext.ContextMenuPresenter.SetLastActionAsCancel();
            UIContext.SetInputPrompts(SystemBridge.PageInputPromptOptions_ContextMenu);

            // Set before the refresh so OnAfterInventorySlotUpdated can mark this slot selected
            // and focused while the menu covers it.
            _contextedCursorIndex = targetIndex;

            ItemSlotsPresenter.Refresh();
        }

        protected void RequestCloseContextMenu()
        {
            if (UIContext.ContextMenuPresenter.IsShowing == false)
                return;

            // Reset before the refresh so the redraw drops the forced highlight on the previously
            // targeted slot.
            _contextedCursorIndex = -1; // mark 리셋
            UIContext.ContextMenuPresenter.Close();
            ItemSlotsPresenter.Refresh();
        }

        /// <summary>
        /// A new instance is built on every read; int.MinValue gives it the lowest possible
        /// priority.
        /// </summary>
        public ContextMenuAction DefaultContextMenuCancelAction => new ContextMenuAction()
        {
            DisplayText = SystemBridge.LocalizedString_ContextMenu_Cancel,
            Priority = int.MinValue,
            Callback = _ => PerformDefaultContextMenuCancel()
        };

        protected void PerformDefaultContextMenuCancel()
        {
            // Selecting through the bridge returns focus to this grid, which the open menu had
            // taken.
            Select(); // 사용 후 다시 선택시키기 위한 로직
            RequestCloseContextMenu();
        }

        protected void PerformDefaultContextMenuCancel(Action beforeCancelAction)
        {
            // The order is select, then the supplied action, then close. The action therefore runs
            // while the menu is still showing and _contextedCursorIndex still holds the slot.
            Select(); // 사용 후 다시 선택시키기 위한 로직
            beforeCancelAction?.Invoke();
            RequestCloseContextMenu();
        }

        //------------------------------------------------------------
        // Default ContextMenu methods
        //

        [Obsolete("대신 TryGetDefaultUseAction(ItemStack, out ContextMenuAction)을 사용하세요.")]
        protected bool TryGetDefaultUseAction(int index, ItemStack targetStack, out ContextMenuAction result)
        {
            // The index argument is ignored; only the stack is forwarded.
            return TryGetDefaultUseAction(targetStack, out result);
        }

        /// <summary>
        /// The checks are tried in order equippable, usable, eatable, and the first match decides,
        /// so at most one action comes back. An item that is both equippable and usable gets only
        /// the equip action. If the matching action set cannot be built, the method returns false
        /// without trying the later checks.
        /// </summary>
        protected bool TryGetDefaultUseAction(ItemStack targetStack, out ContextMenuAction result)
        {
            result = null;

            var itemInfo = new ItemInfo(targetStack);
            if (targetStack.IsEquippableItem())
            {
                return TryCreateContextMenuAction(
                    "EquipAction",
                    SystemBridge.LocalizedString_ContextMenu_Equip,
                    itemInfo,
                    out result);
            }
            else if (targetStack.IsUsableItem())
            {
                // Usable items take their action set from the item's own UseAction attribute, not
                // from a set looked up by name.
                return TryCreateContextMenuActionByUseActionAttribute(
                    SystemBridge.LocalizedString_ContextMenu_Use,
                    itemInfo,
                    out result);
            }
            else if (targetStack.IsEatableItem())
            {
                return TryCreateContextMenuAction(
                    "EatSet",
                    SystemBridge.LocalizedString_ContextMenu_Eat,
                    itemInfo,
                    out result);
            }
            return false;
        }

        /// <summary>
        /// Yields an action only when IsDroppable passes. A stack of 5 asks for a number up to 5,
        /// while a stack of 1 has RequiresNumber false. The callback builds an ItemInfo from the
        /// chosen AdjustedValue and the stack, then runs the DroppableSet action set inside
        /// PerformDefaultContextMenuCancel.
        /// </summary>
        protected bool TryGetDefaultDropAction(ItemStack targetStack, out ContextMenuAction result)
        {
            result = null;

            if (IsDroppable(targetStack))
            {
                result = new ContextMenuAction()
                {
                    DisplayText = SystemBridge.LocalizedString_ContextMenu_Drop,
                    RequiresNumber = targetStack.Amount > 1,
                    MaximumAdjustableValue = targetStack.Amount,
                    Callback = sender =>
                    {
                        PerformDefaultContextMenuCancel(
                            () =>
                            {
                                var itemInfo = new ItemInfo(sender.AdjustedValue, targetStack);
                                SystemBridge.InvokeItemActionSetByName("DroppableSet", itemInfo);
                            });
                    }
                };
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or zero-amount stack is not droppable. An item without a bool Droppable attribute
        /// counts as false; otherwise the attribute's value decides.
        /// </summary>
        protected bool IsDroppable(ItemStack itemStack)
        {
            if (itemStack == null || itemStack.Amount == 0)
                return false;

            if (itemStack.Item.TryGetAttributeValue<bool>("Droppable", out bool result) == false)
                return false;

            return result;
        }

        /// <summary>
        /// Guards the virtual hook so overrides never see a null or empty stack.
        /// </summary>
        private IEnumerable<ContextMenuAction> GetContextMenuActionsByItemStack(int index, ItemStack targetStack)
        {
            if (targetStack == null || targetStack.Amount == 0)
                return Enumerable.Empty<ContextMenuAction>();

            return OnGetContextMenuActionsByItemStack(index, targetStack);
        }

        /// <summary>
        /// Yields nothing by default, which makes RequestOpenContextMenu return without opening a
        /// menu.
        /// </summary>
        protected virtual IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(int index, ItemStack targetStack)
        {
            yield break;
        }


        //------------------------------------------------------------
        // Presenter methods
        //

        public bool IsEmptySlot(int index) => Presenter.IsEmptySlot(index);
        public ItemStack GetItemStackByIndex(int index) => Presenter.GetItemStackByIndex(index);
        public RectTransform GetItemSlotTransformByModelIndex(int index) => Presenter.GetItemSlotTransformByModelIndex(index);
        public Rect GetContainerWorldRect() => Presenter.GetContainerWorldRect();
        public void BeginDrag() => Presenter.BeginDrag();
        public void EndDrag() => Presenter.EndDrag();
        public void CancelDrag() => Presenter.CancelDrag();
        /// <summary>
        /// Selection goes through the bridge rather than the presenter, so the bridge can manage
        /// which grid on the page is current.
        /// </summary>
        public void Select() => SystemBridge.SelectInventory(Presenter);
        public void UnbindItemCollection() => Presenter.UnbindItemCollection();
        public virtual void BindItemCollection(ItemCollection itemCollection) => Presenter.BindItemCollection(itemCollection);
        public void MoveItemTo(ItemStack targetItemStack, int amount, ItemCollection desiredItemCollection) => Presenter.MoveItemTo(targetItemStack, amount, desiredItemCollection);
        public void Sort() => Presenter.Sort();

        #endregion

        #region Private implement

        /// <summary>
        /// Private and non-virtual, so every handler posts the same localized message with the
        /// manager's sort sound after a sort.
        /// </summary>
        private void OnSorted()
        {
            SystemBridge.NotifySystemMessage(
                SystemBridge.LocalizedString_SystemMessage_InventorySorted,
                SystemBridge.Manager.SortNotificationSoundName);
        }

        /// <summary>
        /// Runs for each slot the presenter redraws. It only ever sets the selected, focused and
        /// wish-listed states, leaving slots that do not match as the presenter drew them.
        /// </summary>
        protected virtual void OnAfterInventorySlotUpdated(
            IInventoryGridItemPresenter presenter, ItemStack model)
        {
            if (_contextedCursorIndex == presenter.Index)
            {
                presenter.CursorState = CursorState.Selected;
                presenter.HasFocus = true;
            }

            if (DisplayWishIcon && model != null)
            {
                var wishListRegisterManager = SystemBridge.WishListRegisterManager;
                // Uses the item's definition, so every stack of the same definition shows the same
                // wish state.
                presenter.IsWishListed = wishListRegisterManager.IsAnyWishedIngredients(model.Item.ItemDefinition);
            }
        }

        /// <summary>
        /// The default accepts every stack; subclasses override it to decide which items the
        /// presenter treats as available.
        /// </summary>
        protected virtual bool IsItemAvailable(ItemStack predicateTarget)
        {
            return true;
        }

        #endregion


        /// <summary>
        /// Flags and prompts are cleared and the collection unbound while the callbacks are still
        /// attached; Disconnect runs last.
        /// </summary>
        public void Dispose()
        {
            IsSortAvailable = false;
            IsBatchMoveAvailable = false;
            IsMoveAllToCurrentAvailable = false;
            InputPrompts = null;
            UnbindItemCollection();

            Disconnect();
        }

        /// <summary>
        /// Reads the item's UseAction attribute as an ItemActionSet and returns false when the item
        /// has none.
        /// </summary>
        protected bool TryCreateContextMenuActionByUseActionAttribute(
            string displayName, ItemInfo itemInfo, ItemUser itemUser,
            out ContextMenuAction contextMenuAction)
        {
            contextMenuAction = null;
            if (itemInfo.Item.TryGetAttributeValue<ItemActionSet>("UseAction", out var itemActionSet) == false)
                return false;

            if (TryCreateContextMenuAction(itemActionSet, displayName, itemInfo, itemUser, out contextMenuAction) == false)
                return false;

            return true;
        }

        /// <summary>
        /// Resolves the action set by name through the bridge and returns false if the bridge has
        /// no such set.
        /// </summary>
        protected bool TryCreateContextMenuAction(
            string itemActionSetName, string displayName, ItemInfo itemInfo, ItemUser itemUser,
            out ContextMenuAction contextMenuAction)
        {
            contextMenuAction = null;
            if (SystemBridge.TryGetItemActionSetByName(itemActionSetName, out var itemActionSet) == false)
                return false;

            if (TryCreateContextMenuAction(itemActionSet, displayName, itemInfo, itemUser, out contextMenuAction) == false)
                return false;

            return true;
        }

        /// <summary>
        /// All overloads end here. The set's actions are initialized before use. An item outside a
        /// non-empty ItemCategory gets no action. If any action's CanInvoke fails, the action is
        /// still returned but disabled.
        /// </summary>
        protected bool TryCreateContextMenuAction(
            ItemActionSet itemActionSet, string displayName, ItemInfo itemInfo, ItemUser itemUser,
            out ContextMenuAction contextMenuAction)
        {
            contextMenuAction = null;
            // ItemActionSet is compared through its implicit bool conversion, so a null or
            // destroyed set yields false.
            if (itemActionSet == false)
                return false;

            itemActionSet.ItemActionCollection.Initialize(false);
            if (itemActionSet.ItemCategory && itemActionSet.ItemCategory.InherentlyContains(itemInfo.Item, true) == false)
                return false;

            // All returns true for an empty action collection, so such a set produces an enabled
            // entry.
            var enabled = itemActionSet.ItemActionCollection.All(p => p.CanInvoke(itemInfo, itemUser));

            ContextMenuAction result = new ContextMenuAction()
            {
                DisplayText = displayName,
                IsEnabled = enabled,
                Callback = _ => PerformDefaultContextMenuCancel(
                    () => SystemBridge.InvokeItemActionSet(itemActionSet, itemInfo, itemUser))
            };
            contextMenuAction = result;

            return true;
        }

        /// <summary>
        /// The overloads below pass a null ItemUser into the full versions above.
        /// </summary>
        protected bool TryCreateContextMenuActionByUseActionAttribute(
            string displayName, ItemInfo itemInfo,
            out ContextMenuAction contextMenuAction)
        {
            return TryCreateContextMenuActionByUseActionAttribute(displayName, itemInfo, itemUser: null, out contextMenuAction);
        }

        protected bool TryCreateContextMenuAction(
            string itemActionSetName, string displayName, ItemInfo itemInfo,
            out ContextMenuAction contextMenuAction)
        {
            return TryCreateContextMenuAction(itemActionSetName, displayName, itemInfo, itemUser: null, out contextMenuAction);
        }

        protected bool TryCreateContextMenuAction(
            ItemActionSet itemActionSet, string displayName, ItemInfo itemInfo,
            out ContextMenuAction contextMenuAction)
        {
            return TryCreateContextMenuAction(itemActionSet, displayName, itemInfo, itemUser: null, out contextMenuAction);
        }

    }
}
