/*
 * Shows the result of a failed brew: the item, its name and description, a title naming automatic
 * or manual brewing, and two rows of ingredient slots. Initialized reads the arguments in the
 * order Show passes them. The inserted ingredients fill the first row and the remaining
 * ingredients fill the second, with surplus slots hidden. A second pass marks each second-row slot
 * as Deficient or Disabled by comparing it with the inserted amount at the same index. Show is a
 * coroutine that yields until the popup closes, so callers can wait on it.
 */
using System.Collections;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using TalviNex.Core.ContentDatabase;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace TalviNex.UI.BrewingFlowUI.Views
{
    public class BrewingFailurePopup : AnimatedPopup
    {
        [SerializeField] private ItemSlotUIView _itemSlotView;

        [SerializeField] private TextMeshProUGUI _titleView;
        [SerializeField] private TextMeshProUGUI _itemNameView;
        [SerializeField] private TextMeshProUGUI _itemDescriptionView;

        [SerializeField] private SelectableUiElement _button;
        /// <summary>
        /// Two parallel rows matched by index: slot i of each row describes the same ingredient
        /// position.
        /// </summary>
        [SerializeField] private ItemSlotUIView[] _originalIngredientSlots;
        [SerializeField] private ItemSlotUIView[] _resultIngredientSlots;

        [SerializeField]
        private LocalizedString _manualText;

        [SerializeField]
        private LocalizedString _autoText;

        [SerializeField]
        private LocalizedString _titleText;

        static BrewingFailurePopup _defaultPopupPrefab;

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
        static void LoadDefaultPrefab()
        {
            _defaultPopupPrefab = LoadDefaultPrefab<BrewingFailurePopup>();
        }


        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            base.Initialized(navigationalUIStack, args);
            var item = args[0] as ItemDefinition;
            var itemAmount = (int)args[1];
            var isAutoBrewing = (bool)args[2];
            var originalIngredients = (ItemDefinitionAmount[])args[3];
            var resultIngredients = (ItemDefinitionAmount[])args[4];

            // The title string gets one argument, the localized word for auto or manual brewing,
            // or an empty string if that lookup returns null.
            _titleText.Arguments = (isAutoBrewing) ? new[] { _autoText.GetLocalizedString() ?? "" } : new[] { _manualText.GetLocalizedString() ?? "" };
            _titleView.text = _titleText.GetLocalizedString();
            _itemSlotView.SetItem(item, itemAmount, null);
            _itemNameView.text = InventoryPredefinedRule.Default.GetItemName(item);
            _itemDescriptionView.text = InventoryPredefinedRule.Default.GetItemDescription(item);

            SetUpSlots(_originalIngredientSlots, originalIngredients);
            SetUpSlots(_resultIngredientSlots, resultIngredients);

            // Only indices present in both ingredient arrays get a state from this pass.
            for (var i = 0; i < _resultIngredientSlots.Length; i++)
            {
                var resultSlot = _resultIngredientSlots[i];
                // Indices beyond the inserted list keep the state SetUpSlots left them in.
                if (i >= originalIngredients.Length) break;
                // At the first index with an inserted entry but no remaining entry, only that slot
                // is disabled (SetUpSlots has already hidden it) and the pass stops.
                if (i >= resultIngredients.Length)
                {
                    resultSlot.SetState(ItemSlotUIViewState.Disabled);
                    break;
                }

                var originalIngredient = originalIngredients[i];
                var resultIngredient = resultIngredients[i];
                // Inserted 5 and remaining 3 gives 2 and marks the slot Deficient; inserted 3 and
                // remaining 3 gives 0 and marks it Disabled.
                var remainedItemAmount = originalIngredient.Amount - resultIngredient.Amount;
                
                resultSlot.SetState(remainedItemAmount > 0 ? ItemSlotUIViewState.Deficient : ItemSlotUIViewState.Disabled);
            }

            // Submit and cancel both just close the popup with nothing to report.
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
        /// Shows one slot per ingredient in order and hides the slots past the end of the list;
        /// ingredients beyond the slot count are not displayed. Each used slot is set active
        /// explicitly before its item is assigned.
        /// </summary>
        private void SetUpSlots(ItemSlotUIView[] slots, ItemDefinitionAmount[] ingredients)
        {
            for (var i = 0; i < slots.Length; i++)
            {
                var slot = slots[i];
                if (i >= ingredients.Length)
                {
                    slot.gameObject.SetActive(false);
                    continue;
                }

                slot.gameObject.SetActive(true);
                slot.SetItem(ingredients[i].ItemDefinition, ingredients[i].Amount, null);
            }
        }

        /// <summary>
        /// insertedIngredients and remainedIngredients become args[3] and args[4]; the prefab comes
        /// last and falls back to the default when null, and the caller's coroutine resumes only
        /// once IsOpened turns false.
        /// </summary>
        public static IEnumerator Show(bool hideOtherUIs, ItemDefinition item, int quantity, bool isAutoBrewing,
            ItemDefinitionAmount[] insertedIngredients, ItemDefinitionAmount[] remainedIngredients,
            BrewingFailurePopup popupPrefab = null)
        {
            var popup =
                PopupFactory.Show(popupPrefab ?? _defaultPopupPrefab, hideOtherUIs, item, quantity, isAutoBrewing,
                    insertedIngredients,
                    remainedIngredients) as BrewingFailurePopup;
            yield return new WaitWhile(() => popup.IsOpened);
        }
    }
}
