/*
 * Keeps the rows created by the base list and wires each row when it is added or removed. A row's
 * selection updates the remembered position, and the output-box focus events reach every row's
 * scrolling. UpdateItemContents resizes the view when the row count differs, then pushes data into
 * rows by position. SelectLastOrDefaultItem moves focus back to the remembered row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.UI.WishItemIngredient.ViewModels
{
	public class WishItemIngredientListContainerUIViewModel : ListContainerUIViewModel<WishItemIngredientListContainerItemData, WishItemIngredientListContainerItemUIViewModel>
	{
		[SerializeField] private UnityEvent _onUpdated = new UnityEvent();
		[SerializeField] private CanvasGroup _canvasGroup;
		
		private List<WishItemIngredientListContainerItemUIViewModel> _itemUIViewModels = new List<WishItemIngredientListContainerItemUIViewModel>();
		private int _lastSelectedIndex;
		
		private event Action _onOutputItemBoxSelect;
		private event Action _onOutputItemBoxDeselect;
		
		protected override void OnUpdateData()
		{
			_onUpdated?.Invoke();
		}

		/// <summary>
		/// Every subscription made here is undone in OnItemRemoved, so a removed row stops
		/// reporting selection and scrolling.
		/// </summary>
		protected override void OnItemAdded(WishItemIngredientListContainerItemUIViewModel itemViewModel)
		{
			_itemUIViewModels.Add(itemViewModel);
			itemViewModel.OnSelected += UpdateLastIndex;
			_onOutputItemBoxSelect += itemViewModel.TextScrollerView.StartScroll;
			_onOutputItemBoxSelect += itemViewModel.OnOutputItemBoxSelected;
			_onOutputItemBoxDeselect += itemViewModel.OnOutputItemBoxDeselected;
		}

		protected override void OnItemRemoved(WishItemIngredientListContainerItemUIViewModel itemViewModel)
		{
			_itemUIViewModels.Remove(itemViewModel);
			itemViewModel.OnSelected -= UpdateLastIndex;
			_onOutputItemBoxSelect -= itemViewModel.TextScrollerView.StartScroll;
			_onOutputItemBoxSelect -= itemViewModel.OnOutputItemBoxSelected;
			_onOutputItemBoxDeselect -= itemViewModel.OnOutputItemBoxDeselected;
		}

		/// <summary>
		/// datas is enumerated again on each Count() and ElementAt call, so a deferred query such
		/// as a sorted one reruns every time; the loop needs _itemUIViewModels to have at least as
		/// many rows as datas once SetItemCount has run.
		/// </summary>
		public void UpdateItemContents(IEnumerable<WishItemIngredientListContainerItemData> datas)
		{
			if (_itemUIViewModels.Count != datas.Count())
			{
				_view.SetItemCount(datas.Count());
			}

			for (int iteratorNum = 0; iteratorNum < datas.Count(); iteratorNum++)
			{
				_itemUIViewModels[iteratorNum].SetContent(datas.ElementAt(iteratorNum));
			}
			_onUpdated?.Invoke();
		}
		
		/// <summary>
		/// Stores the sibling index, which SelectLastOrDefaultItem uses as a position in
		/// _itemUIViewModels, so both orders are expected to match.
		/// </summary>
		private void UpdateLastIndex(WishItemIngredientListContainerItemUIViewModel selectedGameObject)
		{
			_lastSelectedIndex = selectedGameObject.transform.GetSiblingIndex();
		}
		
		public void SelectLastOrDefaultItem()
		{
			// With no rows, or a stored index past the end (for example 5 after shrinking to 3
			// rows), nothing is selected.
			if (_itemUIViewModels.Count == 0 || _itemUIViewModels.Count <= _lastSelectedIndex) return;
			
			_itemUIViewModels[_lastSelectedIndex].Select();
		}
		
		public void SetActiveAllItems(bool isActive)
		{
			// Only alpha changes; the rows stay in the hierarchy.
			_canvasGroup.alpha = isActive ? 1 : 0;

		}
		
		public void OnOutputItemBoxSelect()
		{
			_onOutputItemBoxSelect?.Invoke();
		}
		
		public void OnOutputItemBoxDeselect()
		{
			_onOutputItemBoxDeselect?.Invoke();
		}
		
		#region TestMethod

		/// <summary>
		/// Appends a default data entry (no item definition, amount 0) and one view row.
		/// </summary>
		public void Example_AddItem()
		{
			_modelList.Add(new WishItemIngredientListContainerItemData());
			_view.AddItem();
		}
		#endregion
	}
}
