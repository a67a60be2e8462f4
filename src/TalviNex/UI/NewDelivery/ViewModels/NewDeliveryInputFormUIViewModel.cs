/*
 * Hosts the delivery input form, which switches between a submit-items scroll list and an
 * item-picker grid, plus a dedicated single-item row, a picker description label and a repair
 * efficiency badge. Setting Type, directly or through SetSubmitItemsData and SetPickItemsData,
 * chooses which container GameObject is active. Focus and HasFocus move the EventSystem selection
 * to the matching child and check it. BindViews must run before the ListPresenter and
 * ItemPickerPresenter properties are read, since it copies the serialized children into them. Item
 * data goes straight into the child view models, which hold the actual lists.
 */
using System;
using System.Collections.Generic;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Shared;
using TalviNex.UI.NewDelivery.Shared;
using TalviNex.UI.NewDelivery.Shared.Models;
using TalviNex.UI.NewDelivery.Views;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.UI.NewDelivery.ViewModels
{
#pragma warning disable IDE1006 // Naming Styles
	public class NewDeliveryInputFormUIViewModel : UIViewModel, INewDeliveryInputFormBridgePresenter
	{
		/// <summary>
		/// Holds the value last passed to ChangeType; the Type setter never writes it directly.
		/// </summary>
		private NewDeliveryInputFormType _type;
		private string _itemPickerDescription;

		[SerializeField]
		private NewDeliveryListUIViewModel _deliveryListViewModel;

		[SerializeField]
		private NewDeliveryListItemUIViewModel _dedicatedItemViewModel;

		[SerializeField]
		private NewDeliveryItemPickerUIViewModel _itemPickerViewModel;

		[SerializeField]
		private GameObject _deliveryContainerView;

		[SerializeField]
		private GameObject _itemPickerContainerView;

		[SerializeField]
		private TextMeshProUGUI _itemPickerDescriptionView;

		[SerializeField]
		private RepairEfficiencyUIView _repairEfficiencyView;

		public NewDeliveryInputFormType Type 
		{
			get => _type;
			set => ChangeType(value);
		}
		public string ItemPickerDescription
		{
			get => _itemPickerDescription;
			set
			{
				_itemPickerDescription = value;
				// The label is written in the same step, so a null description also empties the
				// visible text.
				_itemPickerDescriptionView.text = value;
			}
		}

		[Obsolete("이것 대신 API 인터페이스를 구현해서 제공해야 함.")]
		public INewDeliveryListBridgePresenter ListPresenter { get; private set; }
		[Obsolete("이것 대신 API 인터페이스를 구현해서 제공해야 함.")]
		public INewDeliveryItemPickerPresenter ItemPickerPresenter { get; private set; }

		/// <summary>
		/// Throws InvalidOperationException when either serialized child view model is unassigned,
		/// so a misconfigured form fails at bind time rather than on first use.
		/// </summary>
		protected override void BindViews()
		{
			ListPresenter = _deliveryListViewModel;
			if (ListPresenter == null)
			{
				throw new InvalidOperationException();
			}
			ItemPickerPresenter = _itemPickerViewModel;
			if (ItemPickerPresenter == null)
			{
				throw new InvalidOperationException();
			}
		}

		protected override void UnbindViews()
		{
			// Only the children's data is released here; ItemPickerDescription keeps its text,
			// unlike UnloadData.
			_deliveryListViewModel.UnloadData();
			_itemPickerViewModel.UnloadData();
		}

		private void ChangeType(NewDeliveryInputFormType type)
		{
			_type = type;

			// Each container is active only for its own type; any other enum value hides both.
			_deliveryContainerView.SetActive(type == NewDeliveryInputFormType.SubmitItems);
			_itemPickerContainerView.SetActive(type == NewDeliveryInputFormType.PickItems);
		}

		public void Focus()
		{
			var input = EventSystem.current;
			GameObject selected;
			// Selects the GameObject of the child that is currently visible.
			switch (Type)
			{
				case NewDeliveryInputFormType.SubmitItems:
					selected = _deliveryListViewModel.gameObject;
					break;
				case NewDeliveryInputFormType.PickItems:
					selected = _itemPickerViewModel.gameObject;
					break;
				default:
					// For other types the current selection is re-selected, so focus does not
					// move.
					selected = EventSystem.current.currentSelectedGameObject;
					break;
			}
			input.SetSelectedGameObject(selected);
		}

		public bool HasFocus()
		{
			var selected = EventSystem.current.currentSelectedGameObject;
			// Matches only the two child GameObjects themselves; a selected descendant of either
			// one returns false.
			return selected == _deliveryListViewModel.gameObject || selected == _itemPickerViewModel.gameObject;
		}

		public void SetSubmitItemsData(IEnumerable<INewDeliveryItemUISchema> data, AdjustCounterType type, bool keepCurrentIndex = false)
		{
			// The type is switched first so the list container is active before it loads; the
			// picker is then emptied so its old data does not linger.
			Type = NewDeliveryInputFormType.SubmitItems;
			_deliveryListViewModel.LoadData(data, type, keepCurrentIndex);

			_itemPickerViewModel.UnloadData();
		}

		public void UpdateDedicatedSubmitItemData(INewDeliveryItemUISchema submitData, bool isDisabled = false)
		{
			_dedicatedItemViewModel.UpdateContent(submitData, AdjustCounterType.Delivery);
			_dedicatedItemViewModel.IsDisabled = isDisabled;
			// Stop followed by Start restarts the name scroller for the newly set text.
			_dedicatedItemViewModel.StopTextScroll();
			_dedicatedItemViewModel.StartTextScroll();
		}

		public void SetPickItemsData(IEnumerable<INewDeliveryItemPickerItemUISchema> pickItemsData)
		{
			// Unlike SetSubmitItemsData, this leaves the delivery list's data loaded and only
			// hides its container.
			Type = NewDeliveryInputFormType.PickItems;
			_itemPickerViewModel.SetData(pickItemsData);
		}

		public void ShowRepairEfficiency(Sprite typeIcon, int efficiency, Color textColor)
		{
			this._repairEfficiencyView.SetContent(typeIcon, efficiency, textColor);
			// The badge is shown only after its content is set; HideRepairEfficiency deactivates
			// it again.
			this._repairEfficiencyView.gameObject.SetActive(true);
		}

		public void HideRepairEfficiency()
		{
			this._repairEfficiencyView.gameObject.SetActive(false);
		}

		public void UnloadData()
		{
			_deliveryListViewModel.UnloadData();
			_itemPickerViewModel.UnloadData();
			ItemPickerDescription = null;
		}
	}
#pragma warning restore IDE1006 // Naming Styles
}
