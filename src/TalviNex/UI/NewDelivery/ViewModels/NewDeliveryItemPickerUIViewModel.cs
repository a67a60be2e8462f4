/*
 * Item picker grid that mirrors the base list's _modelList into the child cell view models tracked
 * in _itemViewModels. The base class reports cells through OnItemAdded and OnItemRemoved and
 * requests redraws through OnUpdateData. OnUpdateData fills cells pairwise by position and then
 * reapplies the selection cursor.
 */
using System.Collections.Generic;
using System.Linq;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;

namespace TalviNex.UI.NewDelivery.ViewModels
{
#pragma warning disable IDE1006 // Naming Styles
	public class NewDeliveryItemPickerUIViewModel : ListContainerUIViewModel<INewDeliveryItemPickerItemUISchema, NewDeliveryItemPickerItemUIViewModel>, INewDeliveryItemPickerPresenter
	{
		/// <summary>
		/// Cells in registration order; position i shows _modelList[i].
		/// </summary>
		List<NewDeliveryItemPickerItemUIViewModel> _itemViewModels = new();

		private int _index;

		public int Index
		{
			get => _index;
			set => SetIndex(value);
		}

		private void SetIndex(int value)
		{
			// Clamps into the model range: with 5 models, 7 becomes 4 and -2 becomes 0. With an
			// empty model list, a non-negative value becomes -1, so no cell gets the cursor.
			value = Mathf.Clamp(value, 0, _modelList.Count - 1);

			if (_index != value)
			{
				_index = value;
			}

			for (int i = 0; i < _itemViewModels.Count; i++)
            {
				// This runs even when the index is unchanged, so cells whose IsSelected was reset
				// by SetContent regain the cursor.
				_itemViewModels[i].IsSelected = i == _index;
            }
		}

		protected override void OnUpdateData()
		{
			// Only positions present in both lists are filled; extra cells keep their previous
			// content and extra models get no cell.
			var end = Mathf.Min(_modelList.Count, _itemViewModels.Count);
			for (int i = 0; i < end; i++)
			{
				var model = _modelList[i];
				var viewModel = _itemViewModels[i];
				// A null model entry blanks its cell instead of being skipped.
				if (model == null)
				{
					viewModel.ClearContent();
				}
				else
				{
					viewModel.SetContent(model);
				}
			}

			SetIndex(_index);
		}

		protected override void OnItemAdded(NewDeliveryItemPickerItemUIViewModel itemViewModel)
		{
			// Unity's bool check skips null or destroyed cells, and Contains stops a cell from
			// being registered twice.
			if (!itemViewModel || _itemViewModels.Contains(itemViewModel))
				return;

			_itemViewModels.Add(itemViewModel);
		}

		protected override void OnItemRemoved(NewDeliveryItemPickerItemUIViewModel itemViewModel)
		{
			if (!itemViewModel || !_itemViewModels.Contains(itemViewModel))
				return;

			_itemViewModels.Remove(itemViewModel);
		}
	}
#pragma warning restore IDE1006 // Naming Styles
}
