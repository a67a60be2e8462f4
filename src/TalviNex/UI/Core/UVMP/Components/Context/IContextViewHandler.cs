/*
 * Contract for a parent handler that ContextableUIView children register with and report selection
 * changes to; each call returns a bool result.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.UI.Core.UVMP.Components.Context
{
    public interface IContextViewHandler : IEventSystemHandler
    {
        bool Register(ContextableUIView sender);
        bool Unregister(ContextableUIView sender);
        bool OnChildSelect(ContextableUIView sender, BaseEventData args);
        bool OnChildDeselect(ContextableUIView sender, GameObject selectedObject, BaseEventData args);
    }
}
