/*
 * Adds incubator handling to the manufacturing controller: while enabled, each open passes the
 * incubator state to the incubator UI and subscribes to its cancel requests, which are rebroadcast
 * as a named event with the requester ID. Closing undoes both.
 */
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core.InventoryCollections;
using TalviNex.Manufacture;
using UnityEngine;

namespace TalviNex.UI.Manufacture
{
    public class IncubatorUIController : ManufactureUIController
    {
        protected string _cancelOperationEventName => (_currentManufactureData as IncubatorData)?.CancelOperationEventName;
        
        private void OnEnable()
        {
            _onOpenInternal += RegisterCancelEvent;
        }
        
        private void OnDisable()
        {
            _onOpenInternal -= RegisterCancelEvent;
        }

        private void RegisterCancelEvent(ManufactureData manufactureData)
        {
            IncubatorData data = manufactureData as IncubatorData;
            IncubatorUI ui = _currentLevelUI as IncubatorUI;
            if (ui is not null)
            {
                ui.IncubatorStateInfo = data.IncubatorStateInfo;
                ui.OnCancelRequested += CancelIncubate;
            }
        }

        /// <summary>
        /// The UI is unhooked before base.CloseInternal runs, because the base close clears the
        /// current data that the cancel event name and requester ID are read from.
        /// </summary>
        protected override void CloseInternal()
        {
            IncubatorUI ui = _currentLevelUI as IncubatorUI;
            if (ui is not null)
            {
                ui.IncubatorStateInfo = null;
                ui.OnCancelRequested -= CancelIncubate;
            }
            base.CloseInternal();
        }
        
        private void CancelIncubate()
        {
            EventHandler.ExecuteEvent<string>(_cancelOperationEventName, _requesterID);
        }
    }
}
