/*
 * Base indicator view that shows or hides by toggling the active state of each direct child and
 * then raising the matching callback. It also relays its own enable and disable as events.
 */
using System.Linq;
using TalviNex.UI.Core.UVMP;
using UnityEngine.Events;

namespace TalviNex.UI.EntityIndication.Views
{
    public class EntityIndicatorUIView : UIView
    {
        public event UnityAction OnEnabled;
        public event UnityAction OnDisabled;

        /// <summary>
        /// Show and hide callbacks live in protected fields behind explicit event accessors so
        /// subclasses can invoke them at their own timing, which a field-like event would not allow
        /// outside this class.
        /// </summary>
        protected UnityAction _onShow;

        protected UnityAction _onHide;

        public event UnityAction OnShow
        {
            add => _onShow += value;
            remove => _onShow -= value;
        }

        public event UnityAction OnHide
        {
            add => _onHide += value;
            remove => _onHide -= value;
        }

        private void OnDestroy()
        {
            _onShow = null;
            _onHide = null;
        }

        private void OnEnable()
        {
            OnEnabled?.Invoke();
        }

        private void OnDisable()
        {
            OnDisabled?.Invoke();
        }

        public virtual void Show()
        {
            foreach (var child in transform.Cast<UnityEngine.Transform>())
                child.gameObject.SetActive(true);

            _onShow?.Invoke();
        }

        public virtual void Hide()
        {
            foreach (var child in transform.Cast<UnityEngine.Transform>())
                child.gameObject.SetActive(false);

            _onHide?.Invoke();
        }
    }
}
