/*
 * Lets a selectable UI element report its focus changes to the nearest enclosing context view. It
 * also keeps that context's registration in step with the element's lifetime and its place in the
 * hierarchy. Select and deselect are forwarded up the hierarchy to the first IContextViewHandler.
 * Deselect is forwarded a frame later so the context can see where focus went.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.UI.Core.UVMP.Components.Context
{
    public class ContextableUIView : UIView, ISelectHandler, IDeselectHandler
    {
        private ContextUIView _context;



        /********************************
         *  Public Methods
         * ******************************/
        #region Public Methods %PUBLIC_METHODS%

        public virtual void OnSelect(BaseEventData eventData)
        {
            // ExecuteHierarchy starts at this GameObject and walks up through its parents, calling
            // only the first object that handles the interface.
            ExecuteEvents.ExecuteHierarchy<IContextViewHandler>(this.gameObject, eventData,
                (sender, args) => { sender.OnChildSelect(this, args); });
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            // Waiting one frame lets the EventSystem finish moving focus, so the read below gives
            // the newly selected object that the context checks against its children.
            this.StartCoroutine(MoveNextFrame());
            
            IEnumerator MoveNextFrame()
            {
                yield return null;

                var selectedObject = EventSystem.current.currentSelectedGameObject;

                ExecuteEvents.ExecuteHierarchy<IContextViewHandler>(this.gameObject, eventData,
                    (sender, args) => { sender.OnChildDeselect(this, selectedObject, args); });
            }
        }

        #endregion



        /********************************
         *  Inherited Methods
         * ******************************/
        #region InheritedMethods %INHERITED_METHODS%

        protected virtual void OnEnable() => this.RefreshContext();

        protected virtual void OnDisable() => this.RefreshContext();

        protected void OnTransformParentChanged() => this.RefreshContext();

        /// <summary>
        /// Destruction only unregisters. Enable, disable and reparenting all rerun the parent
        /// lookup.
        /// </summary>
        protected virtual void OnDestroy() => this.RefreshContext(false);

        private void RefreshContext(bool lookupParent = true)
        {
            if (this._context) this._context.Unregister(this);

            if (!lookupParent || !this.transform.parent)
            {
                this._context = null;
                return;
            }

            // The search starts at the parent, so a context on this same GameObject is never
            // picked.
            this._context = this.transform.parent.GetComponentInParent<ContextUIView>();
            if (this._context) this._context.Register(this);
        }

        #endregion



        /********************************
         *  Public Methods
         ********************************/
        #region Public Methods %PUBLIC_METHODS%

        public void ForceSetContext(ContextUIView context)
        {
            // Passing null just leaves the current context. A later enable, disable or reparent
            // replaces this choice with the parent lookup.
            if (this._context) this._context.Unregister(this);
            this._context = context;
            if (this._context) this._context.Register(this);
        }

        #endregion
    }
}
