/*
 * Bundles the shared references an output detail menu receives through Initialize: the parent UI
 * and its model, the navigation stack, the input binder, and the start and cancel events.
 * UiIdPostfix is appended to the menu's UI identifier.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.Manufacture
{
    public class OutputDetailedViewData
    {
        public string UiIdPostfix;
        public ManufactureUI ManufactureUI;
        public ManufactureModel ManufactureModel;
        public NavigationalUIStack UiStack;
        public IUIInputBinder UiInputBinder;
        public UnityEvent StartEvent;
        public UnityEvent CancelEvent;
        
        public OutputDetailedViewData(string uiIdPostfix, ManufactureUI manufactureUI, ManufactureModel manufactureData, NavigationalUIStack uiStack, IUIInputBinder uiInputBinder, UnityEvent startEvent,
            UnityEvent cancelEvent)
        {
            UiIdPostfix = uiIdPostfix;
            ManufactureUI = manufactureUI;
            ManufactureModel = manufactureData;
            UiStack = uiStack;
            UiInputBinder = uiInputBinder;
            StartEvent = startEvent;
            CancelEvent = cancelEvent;
        }
    }
}
