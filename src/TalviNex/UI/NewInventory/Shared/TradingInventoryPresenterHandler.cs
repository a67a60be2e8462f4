/*
 * Handles the trading grid. When this grid is selected, it shows the targeted slot's item in the
 * info panel, or clears the panel for an empty slot. It anchors the panel on the opposite side
 * from the player grid.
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
    public abstract class TradingInventoryPresenterHandler<TSystemBridge> : InventoryPresenterHandler<TSystemBridge>
        where TSystemBridge : InventoryUISystemBridge
    {

        public TradingInventoryPresenterHandler(TSystemBridge systemBridge, IInventoryPresenter presenter)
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

            var itemInfo = GetContainerWorldRect();
            // The anchor is the rect's top-left corner (xMin, yMax) with a rightward offset and
            // pivot (1, 1). The player handlers use max with left and up.
            UIContext.SetItemInfoPosition(
                new Vector2(itemInfo.xMin, itemInfo.yMax), Vector2.right, Vector2.one);
            UIContext.SetItemInfoContent(targetItemStack?.Item?.ItemDefinition);
        }
    }
}
