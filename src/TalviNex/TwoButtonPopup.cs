/*
 * Shows a confirmation popup with a message, two labelled buttons and an optional title, and
 * routes each button to its own callback. Initialized reads the positional arguments in the order
 * the Show overloads pass them after the prefab and the hideOtherUIs flag. That order is contents,
 * left text and callback, right text and callback, the complete-close action, the two timing flags
 * and the title. Each timing flag decides whether its button closes normally with its callback, or
 * closes completely with the callback followed by the complete-close action. Cancel on the left
 * button only moves focus to the right one, and cancel on the right button behaves exactly like
 * pressing it.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace TalviNex
{
    public class TwoButtonPopup : AnimatedPopup
    {
        [SerializeField] private TextMeshProUGUI _popupTitleText;
        [SerializeField] private LocalizeStringEvent _contentsText;
        [SerializeField] private LocalizeStringEvent _leftButtonText;
        [SerializeField] private SelectableUiElement _leftButton;

        [SerializeField] private LocalizeStringEvent _rightButtonText;
        [SerializeField] private SelectableUiElement _rightButton;

        /// <summary>
        /// Fallback prefab for the Show overloads, set once after the first scene load.
        /// </summary>
        static TwoButtonPopup _defaultPopupPrefab;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<TwoButtonPopup>();
        }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);

            // A null argument leaves the prefab's own text reference in place; the same holds for
            // both button labels below.
            if (args[0] != null)
                _contentsText.StringReference = args[0] as LocalizedString;

            // The title is optional and is written once as a plain string at open time, unlike the
            // other texts, which are bound through LocalizeStringEvent; a missing or
            // non-LocalizedString value leaves the prefab's title text.
            if (args.Length > 8 && args[8] != null)
            {
                var title = args[8] as LocalizedString;
                if (title != null)
                    _popupTitleText.SetText(title.GetLocalizedString());
            }
            
            if (args[1] != null)
                _leftButtonText.StringReference = args[1] as LocalizedString;

            if (args[3] != null)
                _rightButtonText.StringReference = args[3] as LocalizedString;


            var leftCallback = args[2] as UnityAction;
            var rightCallback = args[4] as UnityAction;
            // Closing completely replaces the popup's default completion, so the complete-close callback (args[5])
            // is raised there after the button's own.
            UnityAction Completely(UnityAction callback) => () => { callback?.Invoke(); (args[5] as Action)?.Invoke(); };

            //false가 기본
            if ((bool)args[6])
                _leftButton.SubmitEvent.AddListener(() => CloseCompletelyWithCallback(Completely(leftCallback)));
            else
                _leftButton.SubmitEvent.AddListener(() => CloseWithCallback(leftCallback));

            // Cancel on the left button does not close the popup; it only moves focus to the right
            // button, so a second cancel takes the right button's path.
            _leftButton.CancelEvent.AddListener(() => Select(_rightButton));



            //false가 기본
            if ((bool)args[7])
            {
                // With the flag set, both submit and cancel on the right button close completely,
                // then run the right callback followed by args[5].
                _rightButton.SubmitEvent.AddListener(() => CloseCompletelyWithCallback(Completely(rightCallback)));
                _rightButton.CancelEvent.AddListener(() => CloseCompletelyWithCallback(Completely(rightCallback)));
            }
            else
            {
                // Without the flag, the right callback runs on an ordinary close, and cancel
                // counts as choosing the right button.
                _rightButton.SubmitEvent.AddListener(() => CloseWithCallback(rightCallback));
                _rightButton.CancelEvent.AddListener(() => CloseWithCallback(rightCallback));
            }

            // The complete-close action is also registered with the base popup here, whichever
            // close path the buttons take.
            if (args[5] != null)
            {
                var action = args[5] as Action;
                AddCompletelyCloseCallback(action);
            }
        }

        /// <summary>
        /// Returns the popup created by PopupFactory, with a null prefab falling back to the
        /// default; the Length check on args[8] in Initialized also accepts argument lists that
        /// stop before the title.
        /// </summary>
        public static PopupBase Show(
            TwoButtonPopup popupPrefab,
            bool hideOtherUIs,
            LocalizedString contents,
            //좌측 버튼
            LocalizedString leftButtonText, UnityAction leftButtonCallback,
            //우측버튼
            LocalizedString rightButtonText, UnityAction rightButtonCallback,
            //Complete close event
            Action completeCloseCallback = null,
            //이벤트 발생 시점 설정
            bool invokeLeftButtonEventAfterCompletelyClose = false,
            bool invokeRightButtonEventAfterCompletelyClose = false,
            //팝업 제목 설정
            LocalizedString title = null)
        {
            return PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, contents, leftButtonText, leftButtonCallback, rightButtonText, rightButtonCallback, completeCloseCallback, invokeLeftButtonEventAfterCompletelyClose, invokeRightButtonEventAfterCompletelyClose, title);
        }

        /// <summary>
        /// Same as the overload above, but always uses the default prefab and discards the created
        /// popup.
        /// </summary>
        public static void Show(
            bool hideOtherUIs,
            LocalizedString contents,
            //좌측 버튼
            LocalizedString leftButtonText, UnityAction leftButtonCallback,
            //우측버튼
            LocalizedString rightButtonText, UnityAction rightButtonCallback,
            //Complete close event
            Action completeCloseCallback = null,
            //이벤트 발생 시점 설정
            bool invokeLeftButtonEventAfterCompletelyClose = false,
            bool invokeRightButtonEventAfterCompletelyClose = false,
            //팝업 제목 설정
            LocalizedString title = null)
        {
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, contents, leftButtonText, leftButtonCallback, rightButtonText, rightButtonCallback, completeCloseCallback, invokeLeftButtonEventAfterCompletelyClose, invokeRightButtonEventAfterCompletelyClose, title);
        }
    }
}
