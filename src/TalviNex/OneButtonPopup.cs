/*
 * Shows a localized message with one button, an optional custom button label and an optional
 * title. Show passes contents, button text, callback and title as args[0] to args[3].
 */
using UnityEngine.Localization;
using UnityEngine.Events;
using UnityEngine.Localization.Components;

namespace TalviNex
{
    public class OneButtonPopup : AnimatedPopup
    {
        [UnityEngine.SerializeField] private LocalizeStringEvent _popupTitleText;
        [UnityEngine.SerializeField] private LocalizeStringEvent _contentsText;
        [UnityEngine.SerializeField] private LocalizeStringEvent _buttonText;
        [UnityEngine.SerializeField] private SelectableUiElement _button;

        private static OneButtonPopup _defaultPopupPrefab = null;
        [UnityEngine.RuntimeInitializeOnLoadMethod]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<OneButtonPopup>();
        }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            
            // The contents are always replaced, and become null when args[0] is not a
            // LocalizedString.
            _contentsText.StringReference = args[0] as LocalizedString;
            // A null button text keeps the prefab's label; helpers pass null when no custom text
            // is chosen.
            if(args[1] is not null)
            {
                _buttonText.StringReference = args[1] as LocalizedString;
            }
            
            UnityEngine.Events.UnityAction callback = args[2] as UnityEngine.Events.UnityAction;
            // Only submit closes this popup; cancel has no listener here.
            _button.SubmitEvent.AddListener(() => CloseWithCallback(callback));

            // args[3] always exists because Show passes titleText, even when it is null.
            if(args[3] is not null)
            {
                _popupTitleText.StringReference = args[3] as LocalizedString;
            }
        }

        public static void Show(OneButtonPopup popupPrefab, bool hideOtherUIs, LocalizedString contents, LocalizedString buttonText, UnityAction buttonCallback, LocalizedString titleText = null)
        {
            PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, contents, buttonText, buttonCallback, titleText);
        }

        /// <summary>
        /// Unlike the overload above, this one returns the opened popup.
        /// </summary>
        public static PopupBase Show(bool hideOtherUIs, LocalizedString contents, LocalizedString buttonText, UnityAction buttonCallback, LocalizedString titleText = null)
        {
            return PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, contents, buttonText, buttonCallback, titleText);
        }
    }
}
