/*
 * Scrollable delivery list that keeps its item models in _itemModelList and lets each visible row
 * pull its model through OnCellUpdate. LoadData replaces the models and sets InputType, which
 * decides how TryAdjustAmountToModel caps each cell's InputAmount. Controller-driven changes go
 * through ForceSetCurrentCell, TryAdjustCurrentCell and TryAdjustTargetCell, which write to the
 * model and then refresh and scroll the view. _adjustedIndex and _adjustedSign let only the row
 * adjusted last play its adjust animation. FillAllCells and ClearAllCells apply amounts in bulk,
 * and FillAllCells raises OnFillAllCellsPerformed when TryAdjustAmountToModel reported a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components.FancyScrollView;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.Core.UVMP.Shared.FancyScrollView;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;

namespace TalviNex.UI.NewDelivery.ViewModels
{
#pragma warning disable IDE1006 // Naming Styles
    public class NewDeliveryListUIViewModel : FancyScrollUIViewModel<INewDeliveryListItemPresenter>, INewDeliveryListPresenter
    {
		private List<INewDeliveryItemUISchema> _itemModelList = new List<INewDeliveryItemUISchema>();

		/// <summary>
		/// Index of the row adjusted last, or -1 when no row should animate.
		/// </summary>
		private int _adjustedIndex;
		/// <summary>
		/// Sign of that row's last change (-1, 0 or 1), passed to the row by OnCellUpdate.
		/// </summary>
		private int _adjustedSign;

		public List<INewDeliveryItemUISchema> ItemModelList => _itemModelList;
		public override int ItemCount => _itemModelList?.Count ?? 0;
		public INewDeliveryItemUISchema SelectedItem
		{
			get
			{
				// Returns null instead of throwing when nothing valid is selected, including when
				// the list is empty.
				if (SelectedIndex < 0 || SelectedIndex >= ItemCount)
				{
					return null;
				}
				return _itemModelList[SelectedIndex];
			}
		}
		public AdjustCounterType InputType { get; private set; }

		public event Action OnFillAllCellsPerformed;


		protected override void BindViews()
		{
			base.BindViews();
		}

		protected override void UnbindViews()
		{
			base.UnbindViews();
			_itemModelList.Clear();
		}

		/// <summary>
		/// 초기 데이터 로드.
		/// 선택 인덱스 초기화 후, 아이템 UI 정렬 및 선택 인덱스 설정.
		/// </summary>
		public void LoadData(IEnumerable<INewDeliveryItemUISchema> data, AdjustCounterType counterType, bool keepCurrentIndex = false)
		{
			// Adjust state is cleared before the models are replaced so that no row of the new
			// data inherits an old animation sign.
			_adjustedIndex = -1;
			_adjustedSign = 0;
			InputType = counterType;
			_itemModelList.Clear();
			_itemModelList.AddRange(data);
			RefreshViewData(keepCurrentIndex, true);
		}

		public void UnloadData()
		{
			_adjustedIndex = -1;
			_adjustedSign = 0;
			_itemModelList.Clear();
		}

		public override void OnCellUpdate(INewDeliveryListItemPresenter childPresenter)
		{
			int index = childPresenter.Index;
			if (_itemModelList == null || index < 0 || index >= ItemCount)
			{
				childPresenter.ClearContent();
				return;
			}
			var model = _itemModelList[index];
			// Only the row at _adjustedIndex receives a non-zero sign; every other row is
			// refreshed with 0.
			var adjustedSign = _adjustedIndex == index ? _adjustedSign : 0;
			childPresenter.UpdateContent(model, adjustedSign);
		}

		/// <summary>
		/// 컨트롤러 입력 등을 통해 외부에서 값을 변경하는 경우 사용
		/// </summary>
		public void ForceSetCurrentCell(int amount)
		{
			if (SelectedIndex < 0 || SelectedIndex >= ItemCount)
			{
				return;
			}
			// The amount is written as given, with no capping by InputType and no change to the
			// adjust animation state.
			_itemModelList[SelectedIndex].InputAmount = amount;
			RefreshViewData(true, false);
			_view.ScrollTo(SelectedIndex, ScrollAlignmentHalfOffset);
		}
		/// <summary>
		/// 컨트롤러 입력 등을 통해 외부에서 값을 변경하는 경우 사용
		/// </summary>
		public bool TryAdjustCurrentCell(int amount, int maximumCapacity)
		{
			if (SelectedIndex < 0 || SelectedIndex >= ItemCount)
			{
				return false;
			}

			var model = _itemModelList[SelectedIndex];
			_adjustedIndex = SelectedIndex;
			// The sign is recorded before the attempt and reset to 0 on failure, so a rejected
			// adjustment does not animate the row.
			_adjustedSign = Math.Sign(amount);
			if (TryAdjustAmountToModel(model, amount, maximumCapacity))
			{
				RefreshViewData(true, false);
				_view.ScrollTo(SelectedIndex, ScrollAlignmentHalfOffset);
			}
			else
            {
				_adjustedSign = 0;
				return false;
			}
			
			return true;
		}
		public bool TryAdjustTargetCell(string targetDataID, int amount, int maximumCapacity) 
		{
			// The match uses object.Equals on DataID, so two null IDs also match; the first
			// matching model wins.
			var model = _itemModelList.FirstOrDefault(x => Equals(x.DataID, targetDataID));
			if (model == null)
			{
				return false;
			}
			if (!TryAdjustAmountToModel(model, amount, maximumCapacity))
			{
				return false;
			}
			// Unlike TryAdjustCurrentCell, this leaves _adjustedIndex and _adjustedSign unchanged
			// and scrolls to the current selection, not to the adjusted model.
			RefreshViewData(true, false);
			_view.ScrollTo(SelectedIndex, ScrollAlignmentHalfOffset);

			return true;
		}

		/// <summary>
		/// Adds amount to the model's InputAmount within a cap that depends on InputType. Without
		/// clampResult the value wraps: in Delivery with TotalAmount 4 and input 3, +2 gives 5,
		/// which wraps to 0, and -1 from 0 wraps to 4. With clampResult the model is set to the
		/// nearer bound, but false is still returned. The method returns true only when InputAmount
		/// changed without clamping.
		/// </summary>
		private bool TryAdjustAmountToModel(INewDeliveryItemUISchema model, int amount, int maximumCapacity, bool clampResult = false)
		{
			var newAmount = model.InputAmount + amount;

			switch (InputType)
			{
				case AdjustCounterType.Delivery:
					{
						// Delivery cannot exceed the model's TotalAmount; for example, a caller
						// cap of 10 with TotalAmount 4 becomes 4.
						maximumCapacity = Mathf.Min(maximumCapacity, model.TotalAmount);
					}
					break;
				case AdjustCounterType.DeliveryReform:
					{
						// Reform subtracts the already stashed amount: with TotalAmount 6 and
						// StashedAmount 2, the cap is at most 4.
						maximumCapacity = Mathf.Min(maximumCapacity, model.TotalAmount - model.StashedAmount);
					}
					break;
				// Store keeps the caller's cap unchanged.
				case AdjustCounterType.Store: break;
			}

			if (newAmount < 0)
			{
				if (clampResult)
				{
					model.InputAmount = 0;
					return false;
				}
				else
				{
					// Going below zero wraps to the cap, so decrementing an empty cell jumps to
					// the maximum.
					newAmount = maximumCapacity;
				}
			}
			else if (newAmount > maximumCapacity)
			{
				if (clampResult)
				{
					model.InputAmount = maximumCapacity;
					return false;
				}
				else
				{
					// Going past the cap wraps to zero.
					newAmount = 0;
				}
			}

			// An adjustment that lands on the current value reports no change, so callers skip the
			// refresh.
			if (model.InputAmount == newAmount)
			{
				return false;
			}

			model.InputAmount = newAmount;
			return true;
		}

		/// <summary>
		/// 전부 채우기
		/// </summary>
		public void FillAllCells()
		{
			_adjustedIndex = -1;
			_adjustedSign = 0;
			var anyCellFilled = false;
			foreach (var model in _itemModelList)
			{
				switch (InputType)
				{
					case AdjustCounterType.Delivery:
					case AdjustCounterType.DeliveryReform:
						{
							// Each cell tries to add its InventoryAmount within
							// min(InventoryAmount, type cap). With input 0, inventory 3 and
							// TotalAmount 5, the cell becomes 3 and counts as filled. With input
							// 1, the sum 4 is clamped to 3, which updates the cell but does not
							// count.
							anyCellFilled |= TryAdjustAmountToModel(model, model.InventoryAmount, model.InventoryAmount,
								true);
							break;
						}
					case AdjustCounterType.Store: break;
				}
			}
			// The view is refreshed even when no cell counted, since clamped cells may still have
			// changed.
			RefreshViewData(true, false);
			if (anyCellFilled)
			{
				OnFillAllCellsPerformed?.Invoke();
			}
		}

		/// <summary>
		/// 비어있는지 확인
		/// </summary>
		public bool IsAllCellsEmpty()
		{
			// Also true for an empty list, because All over no elements returns true.
			return _itemModelList.All(model => model.InputAmount <= 0);
		}

		/// <summary>
		/// 초기화
		/// </summary>
		public void ClearAllCells()
		{
			foreach (var data in _itemModelList)
			{
				// Every cell is zeroed directly, without capping or adjust animation state.
				data.InputAmount = 0;
			}
			RefreshViewData(true, false);
		}

		public void JumpToTop()
		{
			_view.JumpTo(0);
		}

		protected override void OnSubmitItem()
		{
		}

	}
#pragma warning restore IDE1006 // Naming Styles
}
