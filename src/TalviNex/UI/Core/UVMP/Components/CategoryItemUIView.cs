/*
 * Represents one entry of a CategoryUIView. While focused, it drives the parent's shared popup.
 * Focus moves the popup to this item's anchor. It writes the localized label, or the GameObject
 * name in angle brackets when no string is set, into the popup text. It then follows string
 * updates until Blur or destruction. SetContext must come first, since every popup write checks
 * that context and returns without it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components
{
    public class CategoryItemUIView : UIView, ILayoutSelfController
    {
        protected CategoryUIView _context;

        public RectTransform ActivePopupAnchor;
        public LocalizedString LocalizedString;
        
        public UnityEvent OnFocus;
        public UnityEvent OnBlur;
        
        public void SetContext(CategoryUIView context)
        {
            _context = context;
        }

        private void OnStringChanged(string value)
        {
            if (!_context || !_context.ActivePopupLabelText)
                return;
            
            _context.ActivePopupLabelText.text = value;
        }

        private void OnDestroy()
        {
            LocalizedString.StringChanged -= OnStringChanged;
        }

        /// <summary>
        /// Repositions the popup before raising OnFocus. The position step acts only when the
        /// context already reports this item as selected, which SetIndex arranges by storing the
        /// new index before calling Focus.
        /// </summary>
        public void Focus()
        {
            UpdateActivePopupPosition();
            OnFocus?.Invoke();
            
        
            if (!LocalizedString.IsEmpty)
            {
                OnStringChanged(LocalizedString.GetLocalizedString());
            }
            else
            {
                OnStringChanged($"<{name}>");
            }
            LocalizedString.StringChanged += OnStringChanged;
        }
        
        public void Blur()
        {
        
            OnBlur?.Invoke();
            LocalizedString.StringChanged -= OnStringChanged;
        }

        private void UpdateActivePopupPosition()
        {
            if (!ActivePopupAnchor || !_context || !_context.ActivePopupRectTransform || _context.SelectedItemUIView != this)
                return;
            
            _context.ActivePopupRectTransform.position = ActivePopupAnchor.position;
        }

        /// <summary>
        /// Layout rebuilds call these through ILayoutSelfController, so the popup keeps following
        /// the selected item whenever layout moves it.
        /// </summary>
        void ILayoutController.SetLayoutHorizontal()
        {
            UpdateActivePopupPosition();
        }

        void ILayoutController.SetLayoutVertical()
        {
            UpdateActivePopupPosition();
        }
    }
}
