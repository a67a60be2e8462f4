/*
 * A row in the delivery scroll list that shows one item's icon, stock, name and an adjust counter.
 * On each content refresh it asks its parent list presenter, through OnCellUpdate, for the model
 * at its index, and the parent calls back UpdateContent. Selection restarts the name scroller and
 * focuses the counter, and deselection undoes both. The input form also uses it standalone as a
 * dedicated row, calling UpdateContent with an explicit counter type.
 */
using System;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.NewDelivery.ViewModels
{
#pragma warning disable IDE1006 // Naming Styles
    public class NewDeliveryListItemUIViewModel : FancyScrollItemUIViewModel<INewDeliveryListPresenter>, INewDeliveryListItemPresenter
    {
        private bool _isDisabled;

		[SerializeField]
		protected TextMeshProUGUI _nameLabelView;

		[SerializeField]
		protected TextScroller _nameLabelScrollerView;

		[SerializeField]
		protected ItemSlotUIView _itemSlotView;

        [SerializeField]
        private AdjustCounterUIViewModel _adjustCounterViewModel;

        [SerializeField]
        private Image _disabledOverlayView;

		public int DataIndex { get; set; } = -1;
		public string Name
        {
            get => _nameLabelView.text;
            set => _nameLabelView.text = value;
        }
        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                _isDisabled = value;
                _disabledOverlayView.gameObject.SetActive(value);
            }
        }

		protected override void OnUpdateContent()
		{
			// Clears leftover selection visuals and counter focus before the parent refills this
			// row with possibly different data.
			_view.ResetSelectionState();
			_adjustCounterViewModel.IsFocused = false;

			// 입력 물품 업데이트
			ParentPresenter.OnCellUpdate(this);
		}

		protected override void OnUpdatePosition(float position)
		{
		}

		protected override void OnSelect()
		{
			// The scroller is stopped before starting so that each selection restarts the name
			// scroll.
			StopTextScroll();
			StartTextScroll();
			_adjustCounterViewModel.IsFocused = true;
		}

		protected override void OnDeselect()
		{
			StopTextScroll();
            _adjustCounterViewModel.IsFocused = false;
        }

		public void StartTextScroll()
		{
			_nameLabelScrollerView.StartScroll();
		}

		public void StopTextScroll()
		{
			_nameLabelScrollerView.StopScroll();
		}

		public override void ClearContent()
		{
			// The name is set through the property and then written to the same label again; both
			// leave it empty.
			Name = string.Empty;
			_itemSlotView.ClearContent();
			_nameLabelView.text = string.Empty;
			_adjustCounterViewModel.SetAmountWithoutNotify(0);
			_adjustCounterViewModel.Total = 0;
			_adjustCounterViewModel.Stash = 0;
		}

		public void UpdateContent(INewDeliveryItemUISchema model, AdjustCounterType inputType, int adjustedSign = 0)
		{
			// The counter type is applied before the null check, so even a cleared row takes the
			// new type.
			_adjustCounterViewModel.Type = inputType;

			if (model == null)
			{
				ClearContent();
				return;
			}

			// Both sprites go to the slot together, with the inventory amount shown as the slot's
			// total.
			_itemSlotView.SetSprite(model.Icon, model.CategoryIcon);
			_itemSlotView.SetAmountTotal(model.InventoryAmount);
			Name = model.Text;
			_adjustCounterViewModel.Amount = model.InputAmount;
			_adjustCounterViewModel.Total = model.TotalAmount;
			_adjustCounterViewModel.Stash = model.StashedAmount;
			// adjustedSign is 0 except on the row the parent list last adjusted, where it is the
			// sign of that change, for example -1 after a decrement.
			_adjustCounterViewModel.PlayAdjustAnimation(adjustedSign);
		}
		
		/// <summary>
		/// This overload is the one the parent list calls from OnCellUpdate; the counter type comes
		/// from the parent's current InputType.
		/// </summary>
		public void UpdateContent(INewDeliveryItemUISchema model, int adjustedSign) => UpdateContent(model, ParentPresenter.InputType, adjustedSign);
	}
#pragma warning restore IDE1006 // Naming Styles
}
