/*
 * Shows a confirmation popup before brewing starts. The static Show passes its arguments in a
 * fixed order to PopupFactory, using either the given prefab or a default one loaded at startup.
 * Initialized reads those same arguments back by position, calls the open callback, fills the
 * kind, quantity and content texts, toggles the warning box and wires both buttons. Only the left
 * button's submit runs the brewing action, after the close callback. Every other button event just
 * closes the popup and runs the close callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex
{
    public class BrewingStartPopup : AnimatedPopup
    {
        [SerializeField] private LocalizedString _manualBrewingText;
        [SerializeField] private Color _manualBrewingTextColor;
        [SerializeField] private LocalizedString _autoBrewingText;
        [SerializeField] private Color _autoBrewingTextColor;
        /// <summary>
        /// Takes one format argument, the quantity as a string, which Initialized sets before
        /// reading the text.
        /// </summary>
        [SerializeField] private LocalizedString _quantityText;
        [SerializeField] private LocalizedString _contentText;
        
        [SerializeField] private TextMeshProUGUI _brewingKindTextView;
        [SerializeField] private TextMeshProUGUI _brewingQuantityTextView;
        [SerializeField] private TextMeshProUGUI _brewingContentTextView;

        [SerializeField] private GameObject _warningTextBox;

        [SerializeField] private SelectableUiElement _leftButton;
        [SerializeField] private SelectableUiElement _rightButton;

        private static BrewingStartPopup _defaultPopupPrefab;
        
        /// <summary>
        /// SubsystemRegistration is Unity's earliest runtime-initialization stage, so the default
        /// prefab is loaded before any scene code can call Show.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
        private static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<BrewingStartPopup>();
        }
        
        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            
            // The argument positions must match the order Show passes them: 0 auto flag, 1
            // quantity, 2 failure flag, 3 brewing action, 4 open callback, 5 close callback. A
            // missing or mismatched entry makes these casts or the index throw.
            bool isAutoBrewing = (bool)args[0];
            int quantity = (int)args[1];
            bool failureProbable = (bool)args[2];
            
            UnityAction brewingAction = (UnityAction)args[3];
            UnityAction onOpenCallback = (UnityAction)args[4];
            UnityAction onCloseAction = (UnityAction)args[5];
            
            // Invoked without a null check, unlike the brewing and close actions, so callers must
            // supply a non-null open callback.
            onOpenCallback();
            
            _brewingKindTextView.text = isAutoBrewing? _autoBrewingText.GetLocalizedString() : _manualBrewingText.GetLocalizedString();
            _brewingKindTextView.color = isAutoBrewing? _autoBrewingTextColor : _manualBrewingTextColor;
            // Set before GetLocalizedString is called below, so the count is formatted into the
            // text; a quantity of 3 passes "3".
            _quantityText.Arguments = new object[] { $"{quantity}" };
            // The warning box is shown only when failure is flagged as probable.
            _warningTextBox.SetActive(failureProbable);

            _brewingQuantityTextView.text = _quantityText.GetLocalizedString();
            _brewingContentTextView.text = _contentText.GetLocalizedString();
            
            _leftButton.SubmitEvent.AddListener(() =>
            {
                // Unlike the other three handlers this uses the complete-close variant. Inside its
                // callback the close action runs first and the brewing action second.
                CloseCompletelyWithCallback(() =>
                {
                    onCloseAction?.Invoke();
                    
                    brewingAction?.Invoke();
                });
            });
            _leftButton.CancelEvent.AddListener(() =>
            {
                CloseWithCallback(onCloseAction);
            });
            
            _rightButton.SubmitEvent.AddListener(() =>
            {
                CloseWithCallback(onCloseAction);
            });
            _rightButton.CancelEvent.AddListener(() =>
            {
                CloseWithCallback(onCloseAction);
            });
        }
        
        public static void Show(bool hideOtherUIs, bool isAutoBrewing, int quantity, bool failureProbable, UnityAction brewingCallback, UnityAction onOpenCallback, UnityAction onCloseCallback, BrewingStartPopup popupPrefab = null)
        {
            // A null popupPrefab falls back to the prefab loaded in LoadDefaultPrefab.
            PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, isAutoBrewing, quantity, failureProbable, brewingCallback, onOpenCallback, onCloseCallback);
        }
    }
}
