/*
 * Handles the player's main grid. When this grid is selected, it shows the targeted slot's item in
 * the info panel, or clears the panel with null for an empty slot.
 */
using Opsive.UltimateInventorySystem.Citadel;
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
    public abstract class PlayerInventoryPresenterHandler<TSystemBridge> : InventoryPresenterHandler<TSystemBridge>
        where TSystemBridge : InventoryUISystemBridge
    {
        public PlayerInventoryPresenterHandler(TSystemBridge systemBridge, IInventoryPresenter presenter)
            : base(systemBridge, presenter)
        {
        }

        protected override void UpdateItemInformationByIndex(int targetIndex)
        {
            if (Presenter.IsSelected == false)
                return;

            if (IsEmptySlot(targetIndex))
            {
                UIContext.SetItemInfoContent(null);
                return;
            }

            var targetItemStack = GetItemStackByIndex(targetIndex);

            var itemInfoPosition = GetContainerWorldRect();
            // The panel is anchored at the grid rect's max corner with a leftward offset and an up
            // pivot.
            UIContext.SetItemInfoPosition(itemInfoPosition.max, Vector2.left, Vector2.up);
            UIContext.SetItemInfoContent(targetItemStack?.Item?.ItemDefinition);
        }

    }
}
