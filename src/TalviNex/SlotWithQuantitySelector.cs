/*
 * Pairs a quantity selector with a slot that shows an item or a currency, chosen by the runtime
 * type of the ISlotItem passed to SetUp. Focus and Unfocus are forwarded to both slots, and select
 * and deselect recolor the selector's cursor and arrows. Move events flash the pressed arrow,
 * raise a cursor-move event for horizontal moves that have a neighbour, and pass the move on to
 * the QuantitySelector. GetWeightedValue turns the selected quantity into a weighted total for
 * weight entries.
 */
using DG.Tweening;
using Opsive.UltimateInventorySystem.Core;
using Opsive.UltimateInventorySystem.Core.DataStructures;
using Opsive.UltimateInventorySystem.Exchange;
using TalviNex.Core;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TalviNex
{
    public class SlotWithQuantitySelector : MonoBehaviour
    {
        [SerializeField] private InventorySlotView _itemSlot;
        [SerializeField] private CurrencySlotView _currencySlot;

        [field: SerializeField]
        public QuantitySelector QuantitySelector { get; private set; }
        [SerializeField] private TextMeshProUGUI _conditionText;
        [SerializeField] private SelectableUiElementWithMove _selectable;
        [SerializeField] private UnityEvent _OnCursorMove;

        [SerializeField, NaughtyAttributes.BoxGroup("QuantitySelector")] private GameObject _cursor;
        [SerializeField, NaughtyAttributes.BoxGroup("QuantitySelector")] private Image _upArrowImage;
        [SerializeField, NaughtyAttributes.BoxGroup("QuantitySelector")] private Image _downArrowImage;
        [SerializeField, NaughtyAttributes.BoxGroup("QuantitySelector")] private Color _deselectArrowColor;
        [SerializeField, NaughtyAttributes.BoxGroup("QuantitySelector")] private Color _selectArrowColor;
        [SerializeField, NaughtyAttributes.BoxGroup("QuantitySelector")] private Color _pressedArrowColor;

        public event System.Action OnSetup;

        /// <summary>
        /// Kept from SetUp so GetWeightedValue can check for a weight entry.
        /// </summary>
        protected ISlotItem _data;
        
        public TextMeshProUGUI ConditionText => _conditionText;
        
        public void SetUp(ISlotItem data, int holdingAmount = 0)
        {
            _data = data;
            
            // A type that matches no case leaves both slots as they were, yet the data is still
            // stored and OnSetup still fires.
            switch (data)
            {
                case SlotItemAmount itemData:
                    _itemSlot.gameObject.SetActive(true);
                    _currencySlot.gameObject.SetActive(false);

                    _itemSlot.Initialize(Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName, Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemIcon);
                    _itemSlot.UpdateView(new ItemInfo(itemData.ItemDefinition, itemData.Amount));
                    break;
                case SlotCurrencyAmount currencyData:
                    _itemSlot.gameObject.SetActive(false);
                    _currencySlot.gameObject.SetActive(true);

                    _currencySlot.Initialize();
                    // A currency lookup that tests false passes null instead of building a
                    // CurrencyAmount.
                    _currencySlot.UpdateView(currencyData.Currency ? new CurrencyAmount(currencyData.Currency, currencyData.Amount) : (CurrencyAmount?)null);
                    break;
                case SlotItemWeight itemData:
                    _itemSlot.gameObject.SetActive(true);
                    _currencySlot.gameObject.SetActive(false);

                    _itemSlot.Initialize(Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName, Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemIcon);
                    // The slot shows how many are held rather than the entry's Amount, which is
                    // always 0 for this type.
                    _itemSlot.UpdateView(new ItemInfo(itemData.ItemDefinition, holdingAmount));
                    // With the zero-hiding option on, a holdingAmount of 0 would leave no count
                    // visible; this shows it anyway.
                    _itemSlot.SetStackCountVisible(true);
                    break;
            }

            OnSetup?.Invoke();
        }

        public void Focus()
        {
            _itemSlot.Focus();
            _currencySlot.Focus();
        }

        public void Unfocus()
        {
            _itemSlot.Unfocus();
            _currencySlot.Unfocus();
        }

        public void OnSelect()
        {
            // Stops any arrow flash targeted at this component so it cannot overwrite the colors
            // set below.
            DOTween.Kill(this);
            _cursor.SetActive(true);

            _upArrowImage.color = _selectArrowColor;
            _downArrowImage.color = _selectArrowColor;
        }

        public void OnDeselect()
        {
            DOTween.Kill(this);
            _cursor.SetActive(false);

            _upArrowImage.color = _deselectArrowColor;
            _downArrowImage.color = _deselectArrowColor;
        }

        public void OnMove(AxisEventData data)
        {
            bool selected = QuantitySelector.gameObject.activeSelf;

            switch (data.moveDir)
            {
                case MoveDirection.Up:
                    // Returns before the quantity update below, so vertical moves change nothing
                    // while the selector's GameObject is inactive.
                    if (!selected) return;

                    _downArrowImage.color = _selectArrowColor;
                    PlayArrowPressedTween(_upArrowImage);
                    break;
                case MoveDirection.Down:
                    if (!selected) return;

                    _upArrowImage.color = _selectArrowColor;
                    PlayArrowPressedTween(_downArrowImage);
                    break;
                case MoveDirection.Left:
                    // Horizontal moves raise the cursor-move event only when navigation has a
                    // neighbour on that side, and they still reach the quantity update below.
                    if (_selectable != null)
                    {
                        if (_selectable.navigation.selectOnLeft != null)
                        {
                            _OnCursorMove?.Invoke();
                        }
                    }
                    break;
                case MoveDirection.Right:
                    if (_selectable != null)
                    {
                        if (_selectable.navigation.selectOnRight != null)
                        {
                            _OnCursorMove?.Invoke();
                        }
                    }
                    break;
            }

            QuantitySelector.SetQuantityAlongAxisMove(data);

            void PlayArrowPressedTween(Image target)
            {
                // Restarts the flash on rapid presses. The sequence is targeted at this component
                // so that Kill(this) here and in OnSelect and OnDeselect can find it.
                DOTween.Kill(this);

                var seq = DOTween.Sequence(this);
                // Goes to the pressed color over 0.12 s and back to the select color over another
                // 0.12 s, 0.24 s in total.
                seq.Append(target.DOColor(_pressedArrowColor, 0.12f));
                seq.Append(target.DOColor(_selectArrowColor, 0.12f));
            }
        }

        public float GetWeightedValue()
        {
            // For a weight entry, a quantity of 3 with Weight 5 returns 15; any other entry
            // returns the quantity unchanged.
            float quantity = QuantitySelector.Quantity;
            if (_data is SlotItemWeight weightData)
            {
                quantity *= weightData.Weight;
            }

            return quantity;
        }
    }
}
