/*
 * Handles the equipment grid. Binding a collection also caches its inventory as an
 * EquipmentInventory; slot indices at or beyond that inventory's unlocked count are drawn locked
 * and skip the base slot-update logic. Selecting a slot shows its item in the info panel, anchored
 * to the player inventory grid when the page has one. The context menu offers unequip when that
 * action set exists, followed by the cancel entry.
 */
using System.Collections.Generic;
using Opsive.UltimateInventorySystem.Citadel;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using Opsive.UltimateInventorySystem.Exchange;
using Opsive.UltimateInventorySystem.Exchange.InventoryCollections;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared.UltimateInventorySystem;
using UnityEngine;

namespace TalviNex.UI.NewInventory.Shared
{
    public abstract class PlayerEquipmentPresenterHandler<TSystemBridge> : InventoryPresenterHandler<TSystemBridge>
        where TSystemBridge : InventoryUISystemBridge
    {
        private EquipmentInventory _equipmentInventory;

        public PlayerEquipmentPresenterHandler(TSystemBridge systemBridge, IInventoryPresenter presenter)
            : base(systemBridge, presenter)
        {
        }

        public override void BindItemCollection(ItemCollection itemCollection)
        {
            base.BindItemCollection(itemCollection);
            // The as cast gives null when the collection is null or its inventory is not an
            // EquipmentInventory; IsSlotLocked then returns false for every index.
            _equipmentInventory = itemCollection?.Inventory as EquipmentInventory;
        }

        protected override void UpdateItemInformationByIndex(int targetIndex)
        {
            if (Presenter.IsSelected == false)
                return;

            var targetItemStack = GetItemStackByIndex(targetIndex);

            // Falls back to this grid's own rect when the page or its player inventory presenter
            // is null.
            var itemInfoPosition = SystemBridge.UIContext?.PlayerInventoryPresenter?.GetContainerWorldRect() ?? GetContainerWorldRect();
            UIContext.SetItemInfoPosition(itemInfoPosition.max, Vector2.left, Vector2.up);
            // There is no empty-slot check here; an empty slot passes a null definition.
            UIContext.SetItemInfoContent(targetItemStack?.Item?.ItemDefinition);
        }

        protected override void OnSelect(ItemCollection dataSource, int selectedIndex)
        {
            UpdateItemInformationByIndex(selectedIndex);
        }

        protected bool IsSlotLocked(int slotIndex)
        {
            // With 4 unlocked slots, indices 0 to 3 are open and 4 and up are locked. A missing
            // equipment inventory locks nothing.
            return _equipmentInventory && slotIndex >= _equipmentInventory.GetUnlockedItemSlotsCount();
        }

        protected override void OnAfterInventorySlotUpdated(
            IInventoryGridItemPresenter presenter, ItemStack model)
        {
            // 잠긴 장착칸 표시
            if (IsSlotLocked(presenter.Index))
            {
                // Returning early skips the base logic, so a locked slot gets neither the
                // context-menu highlight nor a wish icon.
                presenter.IsLocked = true;
                return;
            }

            base.OnAfterInventorySlotUpdated(presenter, model);
        }

        protected override IEnumerable<ContextMenuAction> OnGetContextMenuActionsByItemStack(
            int index, ItemStack targetStack)
        {
            var itemInfo = new ItemInfo(targetStack);
            if (TryCreateContextMenuAction(
                "UnequipAction",
                SystemBridge.LocalizedString_ContextMenu_Unequip,
                itemInfo,
                out var unequip))
            {
                yield return unequip;
            }

            // The cancel entry is yielded last so RequestOpenContextMenu's SetLastActionAsCancel
            // binds cancel input to it.
            yield return DefaultContextMenuCancelAction;
            yield break;
        }
    }
}
