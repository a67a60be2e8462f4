using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// Static popup that closes itself when its selectable receives submit or cancel events.
    /// Optionally invokes an external callback after close animation completes.
    /// </summary>
    public class StaticPopup : AnimatedPopup
    {
        [SerializeField] protected SelectableUiElement _button = default;

        /// <summary>
        /// Initializes this popup and binds submit/cancel actions to close-with-callback behavior.
        /// </summary>
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            // A missing first argument yields null, so the callback is optional.
            var callback = (UnityAction)args.ElementAtOrDefault(0);
            // Submit and cancel both close with the same callback, so either input dismisses the
            // popup identically.
            _button.SubmitEvent.AddListener(() =>
            {
                CloseWithCallback(callback);
            });

            _button.CancelEvent.AddListener(() =>
            {
                CloseWithCallback(callback);
            });
        }

        /// <summary>
        /// Creates and opens a <see cref="StaticPopup"/> instance.
        /// </summary>
        public static PopupBase Show(StaticPopup popupPrefab, bool hideOtherUIs,
            UnityAction callback = null)
        {
            return PopupFactory.Show(popupPrefab, hideOtherUIs, callback);
        }
    }
}
