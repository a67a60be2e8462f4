/*
 * Confirmation popup for an emergency escape that shows the remaining uses, the live cooldown and
 * a message explaining what Yes will do. Initialized reads the arguments and renders the counters
 * as coloured rich text. It also subscribes UpdateCooldown to the caller's cooldown event, so the
 * display and the Yes navigation keep updating while the popup is open. The message is chosen by
 * priority: paused game time, active cooldown, no uses left, missing exit position, and then the
 * normal confirmation. Every close path unsubscribes from the cooldown event, and Yes also runs
 * the caller's execute callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;

namespace TalviNex
{
    public class EmergencyEscapePopup : AnimatedPopup
    {
        [SerializeField] private LocalizeStringEvent _remainCountLocalizeStringEvent;
        [SerializeField] private LocalizeStringEvent _cooldownLocalizeStringEvent;
        [SerializeField] private Color _statusTextColor;
        
        [SerializeField] private LocalizeStringEvent _informationLocalizeStringEvent;
        [SerializeField] private LocalizedString _useCheckString;
        [SerializeField] private LocalizedString _teleportWitchHouseString;
        [SerializeField] private LocalizedString _cannotEscapeEventString;
        [SerializeField] private LocalizedString _cannotEscapeCooldownString;
        [SerializeField] private LocalizedString _cannotEscapeForceSleepString;

        [SerializeField] private SelectableUiElement _yesButton;
        [SerializeField] private SelectableUiElement _noButton;
        [SerializeField] private GameObject _yesButtonDeactivateIndicator;

        private static EmergencyEscapePopup _defaultPopupPrefab;

        private int _remainCount;
        private int _cooldown;

        private bool _exitPositionExist;

        /// <summary>
        /// RGB hex without alpha, for example FF0000 for pure red, inserted into &lt;color=#...&gt;
        /// rich-text tags.
        /// </summary>
        private string _statucTextColorHex => ColorUtility.ToHtmlStringRGB(_statusTextColor);
        /// <summary>
        /// Event owned by the caller; it is subscribed in Initialized and unsubscribed by Unbind on
        /// every close path.
        /// </summary>
        private UnityEvent<int> _cooldownChangedEvent;
        
        private System.Action _executeCallback;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<EmergencyEscapePopup>();
        }
        
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            // Args order follows Show: remaining uses, cooldown, exit position exists, cooldown event, execute callback.
            _remainCount = (int)args[0];
            _exitPositionExist = (bool)args[2];
            _cooldownChangedEvent = args[3] as UnityEvent<int>;
            _executeCallback = args[4] as Action;
            _remainCountLocalizeStringEvent.StringReference.Arguments = new object[] { $"<color=#{_statucTextColorHex}>{_remainCount}</color>" };
            _remainCountLocalizeStringEvent.RefreshString();
            // Escape is blocked during an event (game time paused) and while the cooldown runs; with no uses left
            // Yes forces sleep instead.
            _cooldown = -1;
            // _cooldown was just set to -1, so this first call never hits the early return and
            // always refreshes the cooldown text.
            UpdateCooldown((int)args[1]);
            // Uses the same paused and cooldown checks as SetInformationText, so the button state
            // and the message agree when the popup opens.
            SetYesButtonActivation(!PauseController.IsGameTimePaused && _cooldown == 0);
            SetInformationText();
            // The listener is added only when an event was supplied; Unbind checks the same
            // condition before removing it.
            if (_cooldownChangedEvent != null) _cooldownChangedEvent.AddListener(UpdateCooldown);
            // Unbind runs before the execute callback, so later cooldown changes no longer reach
            // this popup.
            _yesButton.SubmitEvent.AddListener(() => CloseCompletelyWithCallback(() => { Unbind(); _executeCallback?.Invoke(); }));
            _noButton.SubmitEvent.AddListener(() => CloseCompletelyWithCallback(Unbind));
            _noButton.CancelEvent.AddListener(() => CloseCompletelyWithCallback(Unbind));
        }

        private void Unbind()
        {
            if (_cooldownChangedEvent != null) UnbindEvents();
        }

        private void UpdateCooldown(int cooldown)
        {
            // Repeated values return early, which also skips refreshing the localized text.
            if (_cooldown == cooldown) return;
            
            _cooldown = cooldown;
            _cooldownLocalizeStringEvent.StringReference.Arguments = new object[] { $"<color=#{_statucTextColorHex}>{_cooldown}</color>" };
            _cooldownLocalizeStringEvent.RefreshString();

            // Reaching zero enables Yes and picks the message again; for example, the updates 3,
            // 2, 1, 0 refresh the text four times and enable Yes once.
            if (_cooldown == 0)
            {
                SetYesButtonActivation(true);
                SetInformationText();
            } 
        }

        /// <summary>
        /// Yes availability is expressed through the No button's left and right navigation plus an
        /// indicator object. When inactive, Yes is unreachable by navigation; the Yes button itself
        /// is not changed here.
        /// </summary>
        private void SetYesButtonActivation(bool activate)
        {
            var navigation = _noButton.navigation;
            navigation.selectOnRight = activate ? _yesButton : null;
            navigation.selectOnLeft = activate ? _yesButton : null;
            _noButton.navigation = navigation;

            _yesButtonDeactivateIndicator.SetActive(!activate);
        }

        /// <summary>
        /// The checks run in priority order and the first match wins; for example, paused time with
        /// a cooldown of 5 still shows the event message.
        /// </summary>
        private void SetInformationText()
        {
            // 이벤트 중
            if (PauseController.IsGameTimePaused)
            {
                _informationLocalizeStringEvent.StringReference = _cannotEscapeEventString;
                return;
            }
            
            // 쿨타임
            if (_cooldown > 0)
            {
                _informationLocalizeStringEvent.StringReference = _cannotEscapeCooldownString;
                return;
            }

            // Only a count of exactly 0 selects the forced-sleep message.
            if (_remainCount == 0)
            {
                _informationLocalizeStringEvent.StringReference = _cannotEscapeForceSleepString;
                return;
            }
            
            
            // 마녀집으로
            if (_exitPositionExist == false)
            {
                _informationLocalizeStringEvent.StringReference = _teleportWitchHouseString;
                return;
            }
            
            // 탈출 가능
            _informationLocalizeStringEvent.StringReference = _useCheckString;
        }

        private void UnbindEvents()
        {
            _cooldownChangedEvent.RemoveListener(UpdateCooldown);
        }

        /// <summary>
        /// Uses the given prefab when Unity's implicit bool reports it as a live object, otherwise
        /// the default, so null or destroyed prefabs fall back.
        /// </summary>
        public static void Show(EmergencyEscapePopup popupPrefab, bool hideOtherUIs, int remainCount, int coolDown, bool exitPositionExist, 
            UnityEvent<int> cooldownChangedEvent, Action executeCallback)
        {
            PopupFactory.Show(popupPrefab ? popupPrefab : _defaultPopupPrefab, hideOtherUIs, 
                remainCount, coolDown, exitPositionExist, cooldownChangedEvent, executeCallback);
        }

        public static void Show(bool hideOtherUIs, int remainCount, int coolDown, bool exitPositionExist, 
            UnityEvent<int> cooldownChangedEvent, Action executeCallback)
        {
            PopupFactory.Show(_defaultPopupPrefab, hideOtherUIs, remainCount, coolDown, exitPositionExist, 
                cooldownChangedEvent, executeCallback);
        }
    }
}
