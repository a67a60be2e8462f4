/*
 * Lets a scene object open a TwoButtonPopup from inspector settings. Show picks the default or an
 * assigned prefab, passes the title and custom button texts only when their toggles are on (null
 * otherwise), and wraps each UnityEvent in a callback. It then fires _onShow.
 * CompleteCloseCallback is passed as it stands when Show runs, so handlers added afterwards do not
 * reach that popup.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace TalviNex
{
    /// <summary>
    /// Helper component that shows a <see cref="TwoButtonPopup"/> with configurable
    /// title, contents, button texts, callbacks, and close behavior.
    /// </summary>
    public class TwoButtonPopupHelper : MonoBehaviour
    {
        [SerializeField] private TwoButtonPopup _popupPrefab;
        [SerializeField] private bool _hideOtherUIs = true;

        [SerializeField] private bool _usePopupTitle = false;
        /// <summary>
        /// ShowIf only hides the field in the inspector; Show still decides by _usePopupTitle
        /// whether the title is passed.
        /// </summary>
        [SerializeField, ShowIf("_usePopupTitle")] private LocalizedString _popupTitleText = default;
        [SerializeField] private LocalizedString _contentsText = default;

        [SerializeField] private bool _useCustomLeftButtonText = false;
        [SerializeField, ShowIf("_useCustomLeftButtonText")] private LocalizedString _leftButtonText = default;
        [SerializeField] private UnityEvent _onLeftButtonClicked = new UnityEvent();
        /// <summary>
        /// Passed through unchanged to TwoButtonPopup.Show, along with its right-hand counterpart.
        /// </summary>
        [SerializeField] private bool _invokeLeftButtonEventAfterCompletelyClose = false;

        [SerializeField] private bool _useCustomRightBttonText = false;
        [SerializeField, ShowIf("_useCustomRightBttonText")] private LocalizedString _rightButtonText = default;
        [SerializeField] private UnityEvent _onRightButtonClicked = new UnityEvent();
        [SerializeField] private bool _invokeRightButtonEventAfterCompletelyClose = false;

        [SerializeField] private UnityEvent _onShow = new UnityEvent();

        /// <summary>
        /// Is null when no handler has subscribed and ClearCloseCallback has not run; Show then
        /// passes null on.
        /// </summary>
        public event Action CompleteCloseCallback;

        /// <summary>
        /// Clears the callback that is invoked when the popup is completed.
        /// </summary>
        public void ClearCloseCallback()
        {
            // Replaces every subscribed handler with an empty lambda, so the event is not null
            // after this call.
            CompleteCloseCallback = () => { };
        }

        /// <summary>
        /// Shows the popup using the configured inspector values.
        /// </summary>
        public void Show()
        {
            var title = _usePopupTitle ? _popupTitleText : null;
            // A null or destroyed prefab uses the overload without a prefab argument; otherwise
            // the arguments are identical.
            if (_popupPrefab == null)
            {
                TwoButtonPopup.Show(_hideOtherUIs,
                    _contentsText,
                    _useCustomLeftButtonText ? _leftButtonText : null,
                    () =>
                    {
                        // The wrapper reads _onLeftButtonClicked when the button is clicked, so
                        // listeners added after Show still run.
                        _onLeftButtonClicked.Invoke();
                    },
                    _useCustomRightBttonText ? _rightButtonText : null,
                    () =>
                    {
                        _onRightButtonClicked.Invoke();
                    },
                    CompleteCloseCallback,
                    _invokeLeftButtonEventAfterCompletelyClose,
                    _invokeRightButtonEventAfterCompletelyClose,
                    title
                    );
            }
            else
            {
                TwoButtonPopup.Show(_popupPrefab,
                    _hideOtherUIs,
                    _contentsText,
                    _useCustomLeftButtonText ? _leftButtonText : null,
                    () =>
                    {
                        _onLeftButtonClicked.Invoke();
                    },
                    _useCustomRightBttonText ? _rightButtonText : null,
                    () =>
                    {
                        _onRightButtonClicked.Invoke();
                    },
                    CompleteCloseCallback,
                    _invokeLeftButtonEventAfterCompletelyClose,
                    _invokeRightButtonEventAfterCompletelyClose,
                    title);
            }
            // Invoked right after TwoButtonPopup.Show returns.
            _onShow.Invoke();
        }
    }
}
