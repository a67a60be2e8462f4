/*
 * Defines the input-form half of the delivery page. It exposes the list presenter, which holds the
 * items being offered, and the item picker presenter. It also loads and unloads their data, moves
 * focus, and shows or hides a repair-efficiency readout.
 */
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Shared
{
    public interface INewDeliveryInputFormBridgePresenter
    {
        INewDeliveryListBridgePresenter ListPresenter { get; }
        INewDeliveryItemPickerPresenter ItemPickerPresenter { get; }

        NewDeliveryInputFormType Type { get; set; }

        string ItemPickerDescription { get; set; }

        void Focus();
        bool HasFocus();

        void UnloadData();

        /// <summary>
        /// The bridge's Refresh passes true for keepCurrentIndex, so reloading after a submit keeps
        /// the list cursor where it was.
        /// </summary>
        void SetSubmitItemsData(
            IEnumerable<INewDeliveryItemUISchema> data,
            AdjustCounterType type,
            bool keepCurrentIndex = false);

        void UpdateDedicatedSubmitItemData(
            INewDeliveryItemUISchema submitData,
            bool isDisabled = false);

        void SetPickItemsData(IEnumerable<INewDeliveryItemPickerItemUISchema> pickItemsData);

        void ShowRepairEfficiency(Sprite typeIcon, int efficiency, Color textColor);

        void HideRepairEfficiency();
    }
}
