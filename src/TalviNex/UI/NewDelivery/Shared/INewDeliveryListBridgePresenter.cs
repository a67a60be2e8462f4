/*
 * Holds the offered items and the selected one, and adjusts their counters. Each adjustment is
 * capped by a maximum capacity and reports success as a bool; the bridge ignores that result.
 */
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;

namespace TalviNex.UI.NewDelivery.Shared
{
    public interface INewDeliveryListBridgePresenter
    {
        List<INewDeliveryItemUISchema> ItemModelList { get; }

        INewDeliveryItemUISchema SelectedItem { get; }

        AdjustCounterType InputType { get; }

        void UnloadData();

        void JumpToTop();

        /// <summary>
        /// On horizontal cursor moves, the bridge calls this with the move direction as the amount
        /// and the selected item's inventory amount as the maximum.
        /// </summary>
        bool TryAdjustCurrentCell(
            int amount,
            int maximumCapacity);

        bool TryAdjustTargetCell(
            string targetDataID,
            int amount,
            int maximumCapacity);

        void FillAllCells();

        bool IsAllCellsEmpty();

        void ClearAllCells();
    }

}
