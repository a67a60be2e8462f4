/*
 * Extension methods that attach and detach UnityAction<BaseEventData> callbacks on an
 * EventTrigger, routing each callback to the entry for its EventTriggerType. BindEvents and
 * UnbindEvents take one optional callback per event type, skip the null ones, and pass each of the
 * rest to BindTriggerEvent or UnbindTriggerEvent. Those two helpers both look up the entry through
 * GetEntryOfType, which appends a new entry when the type is absent. Because of this, an unbind
 * call for a type that was never bound still leaves a new empty entry in the trigger's list.
 * RemoveListener matches by delegate equality, so a callback is only detached when the caller
 * passes the same delegate that was bound.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace TalviNex.UI.Core.UVMP.BindingExtensions
{
    public static class EventTriggerViewBindExtension
    {
        // Return entry of the given EventTriggerType, adding it if missing.
        private static EventTrigger.Entry GetEntryOfType(
            this EventTrigger context,
            EventTriggerType type)
        {
            // FindIndex returns the first entry with a matching eventID. For example, if triggers
            // holds [PointerClick, Drag], asking for Drag gives index 1, and asking for Scroll
            // gives -1. If the list holds two entries of the same type, only the first one is ever
            // used here.
            var index = context.triggers.FindIndex(entry => entry.eventID == type);
            EventTrigger.Entry result;

            // The -1 check separates reusing an existing entry from creating a new one, so the
            // caller always gets back an entry that is stored in the trigger.
            if (index != -1)
            {
                // Exists in the context.
                result = context.triggers[index];
            }
            else
            {
                // Not exists in the context. Add EventTrigger entry.
                result = new EventTrigger.Entry { eventID = type };
                // Appending the entry to context.triggers is what lets a later call for the same
                // type find it again. In the example above, the new Scroll entry lands at index 2,
                // and every later bind or unbind for Scroll reuses it.
                context.triggers.Add(result);
            }

            return result;
        }
        
        // Bind or unbind trigger with delegates.
        private static void BindTriggerEvent(
            this EventTrigger context, 
            EventTriggerType type, 
            UnityAction<BaseEventData> callback)
        {
            // The listener is added to the entry object that is held in context.triggers, so the
            // trigger itself dispatches to it when that event type fires.
            context.GetEntryOfType(type).callback.AddListener(callback);
        }

        private static void UnbindTriggerEvent(
            this EventTrigger context,
            EventTriggerType type,
            UnityAction<BaseEventData> callback)
        {
            // RemoveListener only detaches a delegate equal to one that was added earlier. A fresh
            // lambda written at the call site will not match the one used in BindEvents.
            context.GetEntryOfType(type).callback.RemoveListener(callback);
        }

        // Bind or unbind trigger events. Null callbacks are skipped.
        public static void BindEvents(
            this EventTrigger context,
            UnityAction<BaseEventData> onPointerEnter = null,
            UnityAction<BaseEventData> onPointerExit = null,
            UnityAction<BaseEventData> onDrag = null,
            UnityAction<BaseEventData> onDrop = null,
            UnityAction<BaseEventData> onPointerDown = null,
            UnityAction<BaseEventData> onPointerUp = null,
            UnityAction<BaseEventData> onPointerClick = null,
            UnityAction<BaseEventData> onSelect = null,
            UnityAction<BaseEventData> onDeselect = null,
            UnityAction<BaseEventData> onScroll = null,
            UnityAction<BaseEventData> onMove = null,
            UnityAction<BaseEventData> onUpdateSelected = null,
            UnityAction<BaseEventData> onInitializePotentialDrag = null,
            UnityAction<BaseEventData> onBeginDrag = null, 
            UnityAction<BaseEventData> onEndDrag = null,
            UnityAction<BaseEventData> onSubmit = null, 
            UnityAction<BaseEventData> onCancel = null)
        {
            // UnityEngine.Object's bool conversion is false for both a null reference and a
            // destroyed component, so in either case the method returns without touching any
            // entries.
            if (!context) return;

            // Callbacks are bound in parameter order. Each non-null callback goes only to the
            // entry of its own EventTriggerType, and callbacks already on that entry stay in
            // place.
            if (onPointerEnter != null)
                context.BindTriggerEvent(EventTriggerType.PointerEnter, onPointerEnter);
            
            if (onPointerExit != null)
                context.BindTriggerEvent(EventTriggerType.PointerExit, onPointerExit);
            
            if (onDrag != null)
                context.BindTriggerEvent(EventTriggerType.Drag, onDrag);

            if (onDrop != null)
                context.BindTriggerEvent(EventTriggerType.Drop, onDrop);

            if (onPointerDown != null)
                context.BindTriggerEvent(EventTriggerType.PointerDown, onPointerDown);

            if (onPointerUp != null)
                context.BindTriggerEvent(EventTriggerType.PointerUp, onPointerUp);

            if (onPointerClick != null)
                context.BindTriggerEvent(EventTriggerType.PointerClick, onPointerClick);
            
            if (onSelect != null)
                context.BindTriggerEvent(EventTriggerType.Select, onSelect);

            if (onDeselect != null)
                context.BindTriggerEvent(EventTriggerType.Deselect, onDeselect);

            if (onScroll != null)
                context.BindTriggerEvent(EventTriggerType.Scroll, onScroll);

            if (onMove != null)
                context.BindTriggerEvent(EventTriggerType.Move, onMove);

            if (onUpdateSelected != null)
                context.BindTriggerEvent(EventTriggerType.UpdateSelected, onUpdateSelected);

            if (onInitializePotentialDrag != null)
                context.BindTriggerEvent(EventTriggerType.InitializePotentialDrag, onInitializePotentialDrag);

            if (onBeginDrag != null) 
                context.BindTriggerEvent(EventTriggerType.BeginDrag, onBeginDrag);

            if (onEndDrag != null)
                context.BindTriggerEvent(EventTriggerType.EndDrag, onEndDrag);
            
            if (onSubmit != null) 
                context.BindTriggerEvent(EventTriggerType.Submit, onSubmit);
            
            if (onCancel != null)
                context.BindTriggerEvent(EventTriggerType.Cancel, onCancel);
        }

        public static void UnbindEvents(
            this EventTrigger context,
            UnityAction<BaseEventData> onPointerEnter = null,
            UnityAction<BaseEventData> onPointerExit = null,
            UnityAction<BaseEventData> onDrag = null,
            UnityAction<BaseEventData> onDrop = null,
            UnityAction<BaseEventData> onPointerDown = null,
            UnityAction<BaseEventData> onPointerUp = null,
            UnityAction<BaseEventData> onPointerClick = null,
            UnityAction<BaseEventData> onSelect = null,
            UnityAction<BaseEventData> onDeselect = null,
            UnityAction<BaseEventData> onScroll = null,
            UnityAction<BaseEventData> onMove = null,
            UnityAction<BaseEventData> onUpdateSelected = null,
            UnityAction<BaseEventData> onInitializePotentialDrag = null,
            UnityAction<BaseEventData> onBeginDrag = null, 
            UnityAction<BaseEventData> onEndDrag = null,
            UnityAction<BaseEventData> onSubmit = null, 
            UnityAction<BaseEventData> onCancel = null)
        {
            // This uses the same null-or-destroyed guard as BindEvents, so unbinding from a
            // trigger that has already been destroyed does nothing.
            if (!context) return;

            // For each non-null callback, the entry is found, or created if the type has no entry
            // yet, and then the callback is removed from it.
            if (onPointerEnter != null)
                context.UnbindTriggerEvent(EventTriggerType.PointerEnter, onPointerEnter);

            if (onPointerExit != null)
                context.UnbindTriggerEvent(EventTriggerType.PointerExit, onPointerExit);

            if (onDrag != null)
                context.UnbindTriggerEvent(EventTriggerType.Drag, onDrag);

            if (onDrop != null)
                context.UnbindTriggerEvent(EventTriggerType.Drop, onDrop);

            if (onPointerDown != null)
                context.UnbindTriggerEvent(EventTriggerType.PointerDown, onPointerDown);

            if (onPointerUp != null)
                context.UnbindTriggerEvent(EventTriggerType.PointerUp, onPointerUp);

            if (onPointerClick != null)
                context.UnbindTriggerEvent(EventTriggerType.PointerClick, onPointerClick);

            if (onSelect != null)
                context.UnbindTriggerEvent(EventTriggerType.Select, onSelect);

            if (onDeselect != null)
                context.UnbindTriggerEvent(EventTriggerType.Deselect, onDeselect);

            if (onScroll != null)
                context.UnbindTriggerEvent(EventTriggerType.Scroll, onScroll);

            if (onMove != null)
                context.UnbindTriggerEvent(EventTriggerType.Move, onMove);
            
            if (onUpdateSelected != null)
                context.UnbindTriggerEvent(EventTriggerType.UpdateSelected, onUpdateSelected);

            if (onInitializePotentialDrag != null)
                context.UnbindTriggerEvent(EventTriggerType.InitializePotentialDrag, onInitializePotentialDrag);

            if (onBeginDrag != null)
                context.UnbindTriggerEvent(EventTriggerType.BeginDrag, onBeginDrag);

            if (onEndDrag != null)
                context.UnbindTriggerEvent(EventTriggerType.EndDrag, onEndDrag);

            if (onSubmit != null)
                context.UnbindTriggerEvent(EventTriggerType.Submit, onSubmit);

            if (onCancel != null)
                context.UnbindTriggerEvent(EventTriggerType.Cancel, onCancel);
        }
    }
}
