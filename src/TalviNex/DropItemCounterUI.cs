/*
 * Shows an amount counter for dropping part of a stack, and raises the drop event with the chosen
 * amount. Open and Close switch the counter view, the input context and the item-name text in
 * opposite directions, and they push this object onto the inventory UI stack or pop it off.
 * Horizontal input arrives through SetAdjustCounterAmount and wraps the amount against the stack
 * size in ItemInfo, so ItemInfo must be set before input is handled. DropItem then fires the drop,
 * lowers ItemInfo by the dropped amount and closes.
 */
using Opsive.Shared.Events;
using Opsive.UltimateInventorySystem.Core.DataStructures;

using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Label = NaughtyAttributes.LabelAttribute;

namespace TalviNex
{
    public class DropItemCounterUI : MonoBehaviour, IRetractableUI, IUiIdentifier
    {
        [SerializeField]
        [Label("인벤토리 UI")]
        private InventoryUI _inventoryUI;

        [SerializeField]
        [Label("텍스트 영역")]
        /// <summary>
        /// 레이아웃 보정을 위해, 포커스된 텍스트를 숨깁니다.
        /// </summary>
        private TextMeshProUGUI _menuItemName;

        [SerializeField]
        private AdjustCounterUIViewModel _adjustCounterUIViewModel;

        [SerializeField]
        private SelectableUiElement _counterSelectableUIElement;

        [SerializeField]
        private PassiveInputContextUIView _passiveInputContextUIView;

        public string UiIdentifier => "InventoryTooltip_DropItemAmountCounter";

        private NavigationalUIStack _uiStack => _inventoryUI.InventoryUIStack;

        public bool IsOpened { get; private set; }

        /// <summary>
        /// AdjustCounter UI에 전달할 숫자를 가진 DropItem의 itemInfo
        /// </summary>
        public ItemInfo ItemInfo { private get; set; }

        /// <summary>
        /// Runs in the editor only. It fills each unassigned reference with the matching component
        /// on this same GameObject.
        /// </summary>
        private void OnValidate()
        {
            if (!_adjustCounterUIViewModel)
            {
                _adjustCounterUIViewModel = GetComponent<AdjustCounterUIViewModel>();
            }

            if (!_counterSelectableUIElement)
            {
                _counterSelectableUIElement = GetComponent<SelectableUiElement>();
            }

            if (!_passiveInputContextUIView)
            {
                _passiveInputContextUIView = GetComponent<PassiveInputContextUIView>();
            }
        }

        /// <summary>
        /// The IsOpened guard stops repeated calls from pushing this object onto the UI stack
        /// twice. The counter element is selected while it is set non-interactable.
        /// </summary>
        public void Open()
        {
            if (IsOpened)
            {
                return;
            }
            IsOpened = true;

            _passiveInputContextUIView.Activate();

            _counterSelectableUIElement.interactable = false;
            _counterSelectableUIElement.Select();

            _adjustCounterUIViewModel.gameObject.SetActive(true);
            _menuItemName.gameObject.SetActive(false);

            _uiStack.Open(this);
        }

        public void Close()
        {
            if (!IsOpened)
            {
                return;
            }
            IsOpened = false;

            _passiveInputContextUIView.Deactivate();

            _counterSelectableUIElement.interactable = true;

            _adjustCounterUIViewModel.gameObject.SetActive(false);
            _menuItemName.gameObject.SetActive(true);

            _uiStack.Close(this);
        }

        /// <summary>
        /// Reads the counter's current amount, so the value last written by SetAmountWithoutNotify
        /// is the amount that gets dropped.
        /// </summary>
        public void DropItem()
        {
            var amount = _adjustCounterUIViewModel.Amount;
            DropItemWithAmount(ItemInfo, amount);
        }

        private void DropItemWithAmount(ItemInfo itemInfo, int amount = 0)
        {
            // An amount of 0 sends the ItemInfo unchanged. Any other amount sends the (amount,
            // itemInfo) tuple, converted to an ItemInfo for that amount.
            var param = amount == 0 ? itemInfo : (amount, itemInfo);

            EventHandler.ExecuteEvent("DropItem", param);
            // Keeps the remainder for the next use: a stack of 10 with 3 dropped leaves ItemInfo
            // at 7.
            ItemInfo = (itemInfo.Amount - amount, itemInfo);

            Close();
            _inventoryUI.InventoryUiBackButtonImp();
        }

        public void SetAdjustCounterAmount(PassiveInputProcessor sender)
        {
            if (sender.SignedSingleAxis == 0)
            {
                return;
            }

            // Horizontal 축이 양수면 숫자가 증가하도록.
            // Horizontal 축이 음수면 숫자가 감소하도록.
            var horizontal = sender.SignedDoubleAxis.x;

            _adjustCounterUIViewModel.PlayAdjustAnimation(horizontal);

            // 한 숫자에서 계속 카운트를 감소하게 했을 때
            // 0 이하로 내려가는 순간 같은 숫자를 반복하는 현상이 있는데,
            // Repeat에게 -1의 값을 보내 해결

            var raw = (_adjustCounterUIViewModel.Amount - 1) + horizontal;
            // Shifting to a zero-based value before Repeat and back afterwards keeps the result in
            // the range 1 to ItemInfo.Amount. With a stack of 5, amount 1 and input -1 gives
            // Repeat(-1, 5) + 1 = 5, and amount 5 with input +1 gives Repeat(5, 5) + 1 = 1.
            var result = Mathf.Repeat(raw, ItemInfo.Amount) + 1;

            // The cast truncates, so a fractional axis of 0.5 on amount 3 of a stack of 5 gives
            // 3.5, which stays at 3.
            _adjustCounterUIViewModel.SetAmountWithoutNotify((int)result);
        }
    }
}
