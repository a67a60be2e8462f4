/*
 * Shows the result of a successful brew: the item with its total count, any bonus, the brewing
 * score, and a title naming automatic or manual brewing. Initialized reads the item, quantity,
 * bonus, score and auto flag in the order Show passes them. A single button closes the popup on
 * either submit or cancel. Show is a coroutine that yields until the popup is no longer open.
 */
using System.Collections;
using Opsive.UltimateInventorySystem.Core;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingSuccessPopup : AnimatedPopup
    {
        /// <summary>
        /// Colour for the item count text, applied only when there is a bonus.
        /// </summary>
        [SerializeField] private Color _bonusItemCountColor;
        [SerializeField] private ItemSlotUIView _itemSlotView;
        [SerializeField] private GameObject _bonusGroupRoot;
        [SerializeField] private TextMeshProUGUI _bonusQuantityView;
        [SerializeField] private TextMeshProUGUI _titleView;
        [SerializeField] private TextMeshProUGUI _itemNameView;
        [SerializeField] private TextMeshProUGUI _itemDescriptionView;

        [SerializeField] private TextMeshProUGUI _itemCountView;

        [SerializeField] private TextMeshProUGUI _brewingScoreView;

        [SerializeField] private SelectableUiElement _button;

        [SerializeField]
        private LocalizedString _manualText;

        [SerializeField]
        private LocalizedString _autoText;

        [SerializeField]
        private LocalizedString _titleText;
        
        /// <summary>
        /// Fallback prefab for Show, set once after the first scene load.
        /// </summary>
        static BrewingSuccessPopup _defaultPopupPrefab;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<BrewingSuccessPopup>();
        }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            var item = args[0] as ItemDefinition;
            var quantity = (int)args[1];
            var bonusQuantity = (int)args[2];
            var resultScore = (int)args[3];
            var isAutoBrewing = (bool)args[4];
            // The slot shows base and bonus together: a quantity of 3 with a bonus of 2 shows 5,
            // and the bonus also appears separately as +2.
            _itemSlotView.SetItem(item, quantity + bonusQuantity, null);

            // A bonus of zero or less hides the bonus group, though the +N text is still written.
            var hasBonus = bonusQuantity > 0;
            if (hasBonus) _itemCountView.color = _bonusItemCountColor;

            _bonusGroupRoot.SetActive(hasBonus);
            _bonusQuantityView.text = $"+{bonusQuantity}";
            // The title gets the localized auto or manual word as its single argument, or an empty
            // string if the lookup returns null.
            _titleText.Arguments = (isAutoBrewing) ? new[] { _autoText.GetLocalizedString() ?? "" } : new[] { _manualText.GetLocalizedString() ?? "" };
            _titleView.text = _titleText.GetLocalizedString();
            _itemNameView.text = InventoryPredefinedRule.Default.GetItemName(item);
            _itemDescriptionView.text = InventoryPredefinedRule.Default.GetItemDescription(item);
            _brewingScoreView.text = resultScore.ToString();
            // Submit and cancel both close the popup without a callback.
            _button.SubmitEvent.AddListener(delegate
            {
                CloseWithCallback(null);
            });
            _button.CancelEvent.AddListener(delegate
            {
                CloseWithCallback(null);
            });
        }

        /// <summary>
        /// Callers yield on this coroutine to wait until the popup closes; a null popupPrefab falls
        /// back to the default one.
        /// </summary>
        public static IEnumerator Show(bool hideOtherUIs, ItemDefinition item, int quantity, int bonusQuantity, int resultScore, bool isAutoBrewing, BrewingSuccessPopup popupPrefab = null)
        {
            var popup = PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, item, quantity, bonusQuantity, resultScore, isAutoBrewing);
            yield return new WaitWhile(() => popup.IsOpened);
        }
    }
}
