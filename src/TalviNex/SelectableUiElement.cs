/*
 * Extends Selectable so that select, deselect, submit and cancel each fire a serialized
 * UnityEvent, and submit also passes its event data to a code-only event. When _usePauseController
 * is on and PauseController reports input paused, every handler returns early. In that case
 * neither the events nor the base Selectable select and deselect handling run.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TalviNex
{
    public class SelectableUiElement : Selectable, ISubmitHandler, ICancelHandler
    {
        [SerializeField]
        private bool _usePauseController;

        [NonSerialized]
        public UnityEvent<BaseEventData> SubmitWithEventDataEvent = new UnityEvent<BaseEventData>();
        
        [SerializeField]
        private UnityEvent _onSelect;
        [SerializeField]
        private UnityEvent _onDeselect;
        [SerializeField]
        private UnityEvent _onSubmit;
        [SerializeField]
        private UnityEvent _onCancel;
        
        /// <summary>
        /// Protected so that subclasses can apply the same pause gate to their own handlers.
        /// </summary>
        protected bool _isInputPaused => _usePauseController && PauseController.IsInputPaused;
        
        public UnityEvent SelectEvent => _onSelect;
        public UnityEvent DeSelectEvent => _onDeselect;
        public UnityEvent SubmitEvent => _onSubmit;
        public UnityEvent CancelEvent => _onCancel;
        
        void ISubmitHandler.OnSubmit(BaseEventData eventData)
        {
            if (_isInputPaused)
            {
                return;
            }
            _onSubmit?.Invoke();
            SubmitWithEventDataEvent.Invoke(eventData);
        }
        
        void ICancelHandler.OnCancel(BaseEventData eventData)
        {
            if (_isInputPaused)
            {
                return;
            }
            _onCancel?.Invoke();
        }
        
        public override void OnSelect(BaseEventData eventData)
        {
            if (_isInputPaused)
            {
                return;
            }
            base.OnSelect(eventData);
            _onSelect?.Invoke();
        }
        
        public override void OnDeselect(BaseEventData eventData)
        {
            if (_isInputPaused)
            {
                return;
            }
            base.OnDeselect(eventData);
            _onDeselect?.Invoke();
        }
    }
}
