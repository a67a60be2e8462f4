/*
 * Shows a localized message with a single button. Show hands the LocalizedString and callback to
 * PopupFactory. Initialized assigns the string to the LocalizeStringEvent and wires both submit
 * and cancel on the button to close with that callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.Rendering;

namespace TalviNex
{
    /// <summary>
    /// Popup that displays localized text content and closes with optional callback.
    /// </summary>
    public class TextOnlyPopup : AnimatedPopup
    {
        [SerializeField] private LocalizeStringEvent _contentsText = default;
        [SerializeField] private SelectableUiElement _button = default;
        private static TextOnlyPopup _defaultPopupPrefab = default;

        [UnityEngine.RuntimeInitializeOnLoadMethod(UnityEngine.RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<TextOnlyPopup>();
        }

        /// <summary>
        /// Initializes localized message text and close callback binding.
        /// </summary>
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            // args[0] must be the LocalizedString and args[1] the callback, matching Show. The
            // as-casts turn a value of the wrong type into null instead of throwing.
            _contentsText.StringReference = args[0] as LocalizedString;
            var callback = args[1] as UnityAction;

            // Submit and cancel behave the same, so either input dismisses the message.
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
        /// Shows localized text-only popup without custom title.
        /// </summary>
        public static void Show(TextOnlyPopup popupPrefab, bool hideOtherUIs, LocalizedString contents, UnityAction buttonCallback)
        {
            // Falls back to the default prefab only when popupPrefab is null.
            PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, contents, buttonCallback);
        }

        public static void Show(bool hideOtherUIs, LocalizedString contents, UnityAction buttonCallback)
        {
            // Always uses the prefab loaded before the first scene load.
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, contents, buttonCallback);
        }
    }
}
