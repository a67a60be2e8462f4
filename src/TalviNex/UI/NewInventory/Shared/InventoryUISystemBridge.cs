/*
 * Abstract bridge that links the inventory page's UI context to gameplay-side services. It reads
 * localized strings, input-prompt groups and named item action sets from an
 * InventoryUIBridgeManager on the same GameObject, and a wish-list manager from the
 * GameplayIngredients registry. SelectInventory and PlayEquipmentTransition share
 * _lastSelectedInventory to decide whether moving between inventories must first open or close the
 * equipment panel. SetLayout clears that field and scrolls each presenter back to its start. The
 * remaining helpers post system messages, run item action sets and bind currency collections to
 * the coin presenters.
 */
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.ItemActions;
using TalviNex.Core.ContentDatabase.Localization;
using TalviNex.WishList;

using UnityEngine;
using UnityEngine.EventSystems;
using GameplayIngredients;

namespace TalviNex.UI.NewInventory.Shared
{
    public abstract class InventoryUISystemBridge : UISystemBridge<IInventoryPagePresenter>
    {
        // Const/Readonly
        // Static
        // Variables and properties
        private InventoryUIBridgeManager _manager;
        /// <summary>
        /// Lazily cached lookup that returns null when no InventoryUIBridgeManager is on this
        /// GameObject. The properties below dereference it without a null check, so they need that
        /// component to be present.
        /// </summary>
        public InventoryUIBridgeManager Manager
        {
            get
            {
                // The implicit bool test treats an unset reference as missing, so the lookup
                // repeats on every access until a component is found.
                if (!_manager)
                {
                    // On failure _manager stays null and null is returned, so the next access
                    // tries again.
                    if (!TryGetComponent(out _manager))
                        return null;
                }
                return _manager;
            }
        }

        private WishListRegisterManager _wishListRegisterManager;
        /// <summary>
        /// Same lazy, retry-until-found pattern as Manager, but resolved through the
        /// GameplayIngredients manager registry.
        /// </summary>
        public WishListRegisterManager WishListRegisterManager
        {
            get
            {
                if (!_wishListRegisterManager)
                {
                    if (!GameplayIngredients.Manager.TryGet<WishListRegisterManager>(out _wishListRegisterManager))
                        return null;
                }
                return _wishListRegisterManager;
            }
        }

        /// <summary>
        /// The null-conditional only guards an unassigned LocalizedString, which yields null text.
        /// Manager itself must exist. These properties are virtual so a subclass can supply its own
        /// wording.
        /// </summary>
        public virtual string LocalizedString_ContextMenu_Use => Manager.LocalizedString_ContextMenu_Use?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_Eat => Manager.LocalizedString_ContextMenu_Eat?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_Equip => Manager.LocalizedString_ContextMenu_Equip?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_Unequip => Manager.LocalizedString_ContextMenu_Unequip?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_Drop => Manager.LocalizedString_ContextMenu_Drop?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_Cancel => Manager.LocalizedString_ContextMenu_Cancel?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_Place => Manager.LocalizedString_ContextMenu_Place?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_Remove => Manager.LocalizedString_ContextMenu_Remove?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_MoveAll => Manager.LocalizedString_ContextMenu_MoveAll?.GetLocalizedStringSafe();
        public virtual string LocalizedString_ContextMenu_SelectNumber => Manager.LocalizedString_ContextMenu_SelectNumber?.GetLocalizedStringSafe();
        public virtual string LocalizedString_SystemMessage_InventorySorted => Manager.LocalizedString_SystemMessage_InventorySorted?.GetLocalizedStringSafe();
        public virtual string LocalizedString_SystemMessage_SlotNotAvailable => Manager.LocalizedString_SystemMessage_SlotNotAvailable?.GetLocalizedStringSafe();
        public virtual string LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot => Manager.LocalizedString_SystemMessage_NotEnoughPlayerInventorySlot?.GetLocalizedStringSafe();
        public virtual string LocalizedString_SystemMessage_NotEnoughTradingInventorySlot => Manager.LocalizedString_SystemMessage_NotEnoughTradingInventorySlot?.GetLocalizedStringSafe();
        /// <summary>
        /// Prompt groups are handed out as the manager holds them, with no copy or fallback, so
        /// they may be null.
        /// </summary>
        public virtual InventoryPageInputPromptOptions PageInputPromptOptions_PlayerInventory => Manager.PageInputPromptOptions_PlayerInventory;
        public virtual InventoryPageInputPromptOptions PageInputPromptOptions_PlayerEquipment => Manager.PageInputPromptOptions_PlayerEquipment;
        public virtual InventoryPageInputPromptOptions PageInputPromptOptions_TradingInventory => Manager.PageInputPromptOptions_TradingInventory;
        public virtual InventoryPageInputPromptOptions PageInputPromptOptions_DraggingItem => Manager.PageInputPromptOptions_DraggingItem;
        public virtual InventoryPageInputPromptOptions PageInputPromptOptions_ContextMenu => Manager.PageInputPromptOptions_ContextMenu;

        /// <summary>
        /// Presenter recorded by the last selection or transition. SelectInventory uses it to
        /// detect a move into the equipment presenter, and SetLayout clears it.
        /// </summary>
        private IInventoryPresenter _lastSelectedInventory;

        public IContextMenuPresenter ContextMenuPresenter => UIContext.ContextMenuPresenter;

        // Delegates and events
        // Methods
        public sealed override void Refresh()
        {

        }

        /// <summary>
        /// Set the inventory page layout
        /// </summary>
        /// <param name="layoutID"></param>
        public void SetLayout(string layoutID)
        {
            // Cleared first so a presenter from the previous layout can't count as the last
            // selection, which would make the next equipment selection play the opening
            // transition.
            _lastSelectedInventory = null;

            UIContext.SetLayout(layoutID);

            // Runs after UIContext.SetLayout, so overrides already see the new layout.
            OnLayoutChanged();

            // A layout may omit any of the three presenters, so each present one is reset to its
            // first entry on its own.
            if (UIContext.PlayerInventoryPresenter != null)
                UIContext.PlayerInventoryPresenter.JumpTo(0);

            if (UIContext.PlayerEquipmentPresenter != null)
                UIContext.PlayerEquipmentPresenter.JumpTo(0);
            if (UIContext.TradingInventoryPresenter != null)
                UIContext.TradingInventoryPresenter.JumpTo(0);
        }

        /// <summary>
        /// Implement this to handle this event
        /// </summary>
        protected virtual void OnLayoutChanged() { }

        /// <summary>
        /// Set the selected inventory
        /// </summary>
        /// <param name="presenter"></param>
        public void SelectInventory(IInventoryPresenter presenter)
        {
            // A null presenter changes nothing: no selection, no transition, and the prompts stay
            // as they are.
            if (presenter == null)
                return;

            InventoryPageInputPromptOptions pageInputPromptOptions;

            // Prompt groups are chosen by presenter identity. A presenter that matches none of the
            // three gets null prompts.
            if (presenter == UIContext.PlayerInventoryPresenter)
                pageInputPromptOptions = PageInputPromptOptions_PlayerInventory;
            else if (presenter == UIContext.PlayerEquipmentPresenter)
                pageInputPromptOptions = PageInputPromptOptions_PlayerEquipment;
            else if (presenter == UIContext.TradingInventoryPresenter)
                pageInputPromptOptions = PageInputPromptOptions_TradingInventory;
            else
                pageInputPromptOptions = null;

            // Check transition
            if (UIContext.PlayerEquipmentPresenter != null)
            {
                // Opening case: the target is the equipment presenter, it isn't selected yet, and
                // the last selected inventory is still selected. For example, the player inventory
                // is active and then SelectInventory(equipment) plays the opening transition.
                if (presenter == UIContext.PlayerEquipmentPresenter && _lastSelectedInventory != null && _lastSelectedInventory.IsSelected && !presenter.IsSelected)
                {
                    // Return here because selecting the target and setting the prompts happen in
                    // the transition's completion callback.
                    PlayEquipmentTransition(true, presenter, pageInputPromptOptions);
                    return;
                }
                else if (UIContext.PlayerEquipmentPresenter.IsSelected)
                {
                    // Closing case: any other call made while equipment is selected, including
                    // reselecting equipment itself, plays the closing transition toward the
                    // requested presenter.
                    PlayEquipmentTransition(false, presenter, pageInputPromptOptions);
                    return;
                }
            }

            // No transition is needed, so the presenter is selected and its prompts applied at
            // once.
            _lastSelectedInventory = presenter;
            presenter.Select();
            UIContext.SetInputPrompts(pageInputPromptOptions);
        }

        void PlayEquipmentTransition(bool open, IInventoryPresenter selectingTarget, InventoryPageInputPromptOptions pageInputPromptOptions)
        {
            // The target is recorded before the animation, so a SelectInventory call made during
            // it already treats this presenter as the last selection.
            _lastSelectedInventory = selectingTarget;
            // Clearing the EventSystem selection leaves no UI element focused while the panel
            // animates.
            EventSystem.current.SetSelectedGameObject(null);
            // Player input stays off until the completion callback turns it back on.
            GameInputManager.DeactivatePlayerInput();
            UIContext.TogglePlayerEquipment(open, false, () =>
            {
                // Input is restored before the UIContext check, so it comes back even when the
                // context no longer exists.
                GameInputManager.ActivatePlayerInput();
                if (UIContext == null)
                    return; // Might be destroyed by scene changed or something, no further process needed

                // The target is selected only after the toggle finishes, and its prompts are
                // applied along with it.
                selectingTarget.Select();
                UIContext.SetInputPrompts(pageInputPromptOptions);
            });
        }

        /// <summary>
        /// Notify a system message
        /// </summary>
        /// <param name="message"></param>
        /// <param name="soundName"></param>
        public void NotifySystemMessage(string message, string soundName = null)
        {
            // The message is always posted at default priority. A null soundName is passed through
            // unchanged in the SystemMessageFormat.
            NotificationCenter.Notify(NotificationPath.SystemMessage, Priority.Default, new SystemMessageFormat(message, soundName));
        }

        /// <summary>
        /// Force play toggle equip/unequip item animation
        /// </summary>
        public void PlayToggleEquipmentActionPromptAnimation()
        {
            // Does nothing without a UI context.
            if (UIContext == null)
                return;

            // Only the player inventory presenter's prompt list is animated, whichever inventory
            // is selected. Without that presenter or its list the call is a no-op.
            var inputPromptListPresenter = UIContext.PlayerInventoryPresenter?.InputPromptListPresenter;
            if (inputPromptListPresenter == null)
                return;
            // The animated prompt is the one bound to UIContext.ToggleEquipmentActionReference.
            inputPromptListPresenter.PlayPerformAnimationByAction(UIContext.ToggleEquipmentActionReference);
        }

        /// <summary>
        /// Find item action set by name exposed through the inspector
        /// </summary>
        /// <param name="name"></param>
        /// <param name="itemActionSet"></param>
        /// <returns></returns>
        public bool TryGetItemActionSetByName(string name, out ItemActionSet itemActionSet)
        {
            // The out value is set before any early return, so callers always receive null on
            // failure.
            itemActionSet = null;
            // A null or empty name returns false without touching Manager.
            if (string.IsNullOrEmpty(name))
                return false;
            // Lookup by exact key in the manager's ItemActionSets map. Manager must be present.
            return Manager.ItemActionSets.TryGetValue(name, out itemActionSet);
        }

        /// <summary>
        /// Invoke item action set if found by name
        /// </summary>
        /// <param name="itemActionSetName"></param>
        /// <param name="itemInfo"></param>
        /// <param name="itemUser"></param>
        public void InvokeItemActionSetByName(string itemActionSetName, ItemInfo itemInfo, ItemUser itemUser = null)
        {
            // An unknown or empty name is skipped silently.
            if (!TryGetItemActionSetByName(itemActionSetName, out var itemActionSet))
                return;
            InvokeItemActionSet(itemActionSet, itemInfo, itemUser);
        }

        /// <summary>
        /// Directly invoke item action set, an alternative option to just use ItemActionSet.TryInvokeItemActionSet
        /// </summary>
        /// <param name="itemActionSet"></param>
        /// <param name="itemInfo"></param>
        /// <param name="itemUser"></param>
        public void InvokeItemActionSet(ItemActionSet itemActionSet, ItemInfo itemInfo, ItemUser itemUser = null)
        {
            // A null set is ignored.
            if (itemActionSet != null)
            {
                // The collection is initialized again on every invocation, before its actions run.
                itemActionSet.ItemActionCollection.Initialize(false);
                // Each action runs in collection order with the same itemInfo and itemUser.
                // itemUser may be null.
                foreach (var action in itemActionSet.ItemActionCollection)
                {
                    action.InvokeAction(itemInfo, itemUser);
                }
            }
        }

        /// <summary>
        /// Bind CurrencyCollection to all player currency presenters
        /// </summary>
        /// <param name="bindTarget"></param>
        public void BindToAllPlayerCurrencyPresenters(CurrencyCollection bindTarget)
        {
            // The same CurrencyCollection goes to all three coin presenters. A presenter missing
            // from the context is skipped, and UIContext itself must not be null.
            UIContext.PlayerGoldCoinPresenter?.BindCurrencyCollection(bindTarget);
            UIContext.PlayerLunarCoinPresenter?.BindCurrencyCollection(bindTarget);
            UIContext.PlayerRitoringCoinPresenter?.BindCurrencyCollection(bindTarget);
        }

        /// <summary>
        /// Unbind currency collection from all player currency presenters
        /// </summary>
        public void UnbindAllPlayerCurrencyPresenters()
        {
            // Mirrors the binding: each present coin presenter is unbound, and missing ones are
            // skipped.
            UIContext.PlayerGoldCoinPresenter?.UnbindCurrencyCollection();
            UIContext.PlayerLunarCoinPresenter?.UnbindCurrencyCollection();
            UIContext.PlayerRitoringCoinPresenter?.UnbindCurrencyCollection();
        }
    }
}
