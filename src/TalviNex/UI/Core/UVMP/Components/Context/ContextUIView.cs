/*
 * Tracks whether focus is anywhere inside a group of child views, and raises selected and
 * deselected events for the group as a whole. Children join and leave through Register and
 * Unregister, and report focus changes through OnChildSelect and OnChildDeselect. All four routes
 * lead into Select and Deselect, which update the shared selected flag and fire the events only
 * when the flag actually changes. The dictionary of registered children lets a deselect be ignored
 * when focus has only moved to another child. Subclasses react through the OnSelect and OnDeselect
 * hooks.
 */
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace TalviNex.UI.Core.UVMP.Components.Context
{
    /// <summary>
    /// 특정 컨텍스트를 공용하는 UI <br/>
    /// 하위 계층에 있는 <see cref="ContextableUIView"/> 중, 유일하게 selection에 걸려있는 <br/>
    /// Component를 처리함.
    /// </summary>
    public class ContextUIView : UIView, IContextViewHandler
    {
        /// <summary>
        /// Subscriptions go straight into the serialized UnityEvent, so listeners added in code and
        /// listeners set in the inspector are raised together.
        /// </summary>
        public event UnityAction<ContextUIView> OnSelected
        {
            add => this._onSelected.AddListener(value);
            remove => this._onSelected.RemoveListener(value);
        }

        public event UnityAction<ContextUIView> OnDeselected
        {
            add => this._onDeselected.AddListener(value);
            remove => this._onDeselected.RemoveListener(value);
        }



        /********************************
         *  Fields
         ********************************/
        #region Variables %VARIABLES%

        private const string FOLDOUT_EVENTS = "이벤트";

        /// <summary>
        /// Maps each registered child to its GameObject, so a newly selected GameObject can be
        /// checked against the group by value.
        /// </summary>
        protected Dictionary<ContextableUIView, GameObject> _contextables = new();
        private bool _isSelected;

        [FormerlySerializedAs("UnityEvent_onSelect")]
        [SerializeField, Foldout(FOLDOUT_EVENTS), Label("선택 됐을 때")]
        protected UnityEvent<ContextUIView> _onSelected;

        [FormerlySerializedAs("UnityEvent_onDeselect")]
        [SerializeField, Foldout(FOLDOUT_EVENTS), Label("선택이 해제 됐을 때")]
        protected UnityEvent<ContextUIView> _onDeselected;

        #endregion



        /********************************
         *  Inherit Methods
         ********************************/
        #region InheritedMethods %INHERITED_METHODS%

        protected virtual void OnDestroy()
        {
            // RemoveAllListeners drops listeners added at runtime, including those added through
            // OnSelected and OnDeselected.
            this._onSelected.RemoveAllListeners();
            this._onDeselected.RemoveAllListeners();
            this._isSelected = false;
        }

        #endregion
        
        
        
        /********************************
         *  Properties
         * ******************************/
        #region Properties %PROPERTIES%

        public bool IsSelected => this._isSelected;

        #endregion



        /********************************
         *  Public Methods
         ********************************/
        #region Public Methods %PUBLIC_METHODS%

        public bool Register(ContextableUIView sender)
        {
            // A null or already registered sender returns false and changes nothing.
            if (!sender || this._contextables.ContainsKey(sender)) return false;
            this._contextables[sender] = sender.gameObject;

            // The current EventSystem may be missing here, as in Unregister.
            var eventSystem = EventSystem.current;
            // A child that already has focus when it registers selects the group at once, so the
            // group's state matches focus even if the select event arrived before registration.
            if (eventSystem && eventSystem.currentSelectedGameObject == sender.gameObject) this.Select(sender);

            return true;
        }

        public bool Unregister(ContextableUIView sender)
        {
            if (!sender || !this._contextables.ContainsKey(sender)) return false;
            this._contextables.Remove(sender);

            var eventSystem = EventSystem.current;
            // Removing the focused child ends the group's selection. Removing any other child
            // leaves the selection as it is.
            if (eventSystem && eventSystem.currentSelectedGameObject == sender.gameObject) this.Deselect(sender);

            return true;
        }

        public bool OnChildSelect(ContextableUIView sender, BaseEventData args)
        {
            this.Select(sender);
            return true;
        }

        /// <summary>
        /// Deselect is skipped while the newly selected object is one of the registered children,
        /// so moving focus between siblings keeps the group selected. Only focus landing outside
        /// the group deselects it.
        /// </summary>
        public bool OnChildDeselect(ContextableUIView sender, GameObject selectedObject, BaseEventData args)
        {
            if (this._contextables.ContainsValue(selectedObject)) return false;
            this.Deselect(sender);
            return true;
        }

        #endregion



        /********************************
         *  Protected Methods
         ********************************/
        #region Protected Methods %PROTECTED_METHODS%

        protected void Select(ContextableUIView sender)
        {
            // The hook runs on every child select and is told whether the group was already
            // selected. The flag and the event change only on the first select.
            this.OnSelect(sender, this._isSelected);
            if (this._isSelected) return;
            this._isSelected = true;
            this._onSelected?.Invoke(this);
        }

        protected void Deselect(ContextableUIView sender)
        {
            // Deselecting a group that is not selected does nothing, so the hook and the event
            // fire once per selection.
            if (!this._isSelected) return;
            this.OnDeselect(sender);
            this._isSelected = false;
            this._onDeselected?.Invoke(this);
        }

        #endregion



        /********************************
         *  Protected Methods
         ********************************/
        #region  Protected Methods %PROTECTED_METHODS%

        protected virtual void OnSelect(ContextableUIView sender, bool isAlreadySelected) { }
        
        protected virtual void OnDeselect(ContextableUIView sender) { }

        #endregion
    }
}
