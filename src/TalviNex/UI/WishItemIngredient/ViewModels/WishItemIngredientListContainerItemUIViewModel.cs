/*
 * Draws one ingredient row from its data. It shows the item slot, the name, the required total
 * against the player's held count, and a check image when that count covers the total, with colors
 * set by ingredient type. Each property setter writes straight into its view, so the stored value
 * and the displayed one change together. Event-system selection raises OnSelected for the owning
 * list and starts the name scrolling, and deselection stops it. The list can also start or stop
 * every row's scrolling when the output item box gains or loses focus.
 */
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.UltimateInventorySystem;
using TalviNex.UI.WishList.ViewModels;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TalviNex.UI.WishItemIngredient.ViewModels
{
	public class WishItemIngredientListContainerItemUIViewModel : ListContainerItemUIViewModel<WishItemIngredientListContainerItemData>, ISelectHandler, IDeselectHandler
	{
		private string _name;
		private int _totalQuantity;
		private int _currentQuantity;

		[SerializeField] [Label("가공물 아이템 슬롯 배경 색")] private Color _manufacturedItemBackgroundColor = Color.white;
		[SerializeField] [Label("채집물 아이템 슬롯 배경 색")] private Color _collectedItemBackgroundColor = Color.white;

		[SerializeField] [Label("가공물 아이템 이름 색")] private Color _manufacturedItemTextColor = Color.white;
		[SerializeField] [Label("채집물 아이템 이름 색")] private Color _collectedItemTextColor = Color.white;
		
		[FormerlySerializedAs("_appliedManufatcuredItemTotalAmountTextColor")] 
		[SerializeField] [Label("가공물 수량 반영 시 필요 채집물 라벨 색상")] private Color _appliedManufacturedItemTotalAmountTextColor = Color.blue;
		[SerializeField] [Label("기본 필요 채집물 라벨 색상")] private Color _defaultManufacturedItemTotalAmountTextColor = Color.black;

		[SerializeField] private ItemSlotUIView _itemSlotUIView;
		[SerializeField] private TextMeshProUGUI _ingredientItemNameView;
		[SerializeField] private AdjustCounterUIView _adjustCounterUIView;
		[SerializeField] private TextScroller _textScrollerView;
		[SerializeField] private Image _enoughQuantityImageView;
		[SerializeField] private SelectableUiElement _selectableUiElement;

		public string Name
		{
			get => _name;
			set
			{
				_name = value;
				_ingredientItemNameView.text = value;
			}
		}

		public int TotalQuantity
		{
			get => _totalQuantity;
			set
			{
				_totalQuantity = value;
				_adjustCounterUIView.SetBottomTotal(value);
			}
		}

		public int CurrentQuantity
		{
			get => _currentQuantity;
			set
			{
				_currentQuantity = value;
				_adjustCounterUIView.SetBottomAmount(value);
			}
		}

		private IngredientType _currentIngredientViewType;

		/// <summary>
		/// Setting the type recolors the slot background and the name text together; any value
		/// other than the two handled throws ArgumentOutOfRangeException.
		/// </summary>
		private IngredientType _ingredientViewType
		{
			get => _currentIngredientViewType;
			set
			{
				_currentIngredientViewType = value;
				switch (value)
				{
					case IngredientType.ManufacturedItem:
						_itemSlotUIView.BackgroundColor = _manufacturedItemBackgroundColor;
						_ingredientItemNameView.color = _manufacturedItemTextColor;
						break;
					case IngredientType.CollectedItem:
						_itemSlotUIView.BackgroundColor = _collectedItemBackgroundColor;
						_ingredientItemNameView.color = _collectedItemTextColor;
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(value), value, null);
				}
			}
		}

		public TextScroller TextScrollerView => _textScrollerView;
		public event Action<WishItemIngredientListContainerItemUIViewModel> OnSelected;

		public override void SetContent(WishItemIngredientListContainerItemData itemModel)
		{
			// The held count is read from the player inventory each time content is set, so it
			// reflects the inventory at that moment rather than anything stored in the row data.
			int playerInventoryItemQuantity = InventoryUtility.GetItemCount(InventoryUtility.PlayerInventory,
				itemModel.IngredientItemDefinition);
			_itemSlotUIView.SetItem(itemModel.IngredientItemDefinition);
			Name = global::TalviNex.Core.ContentDatabase.InventoryPredefinedRule.Default.GetItemName(itemModel.IngredientItemDefinition);
			TotalQuantity = itemModel.IngredientItemAmount;
			CurrentQuantity = playerInventoryItemQuantity;
			_ingredientViewType = itemModel.IngredientType;
			// Compares the values just assigned: a total of 5 with 7 held shows the check image, 5
			// with 3 held hides it, and a total of 0 always shows it.
			_enoughQuantityImageView.enabled = TotalQuantity <= CurrentQuantity;
			_textScrollerView.StopScroll();
			// The total label takes the applied color only for rows whose data was flagged as
			// coming from a held manufactured item.
			_adjustCounterUIView.BottomTotalLabelColor = itemModel.IsAppliedManufacturedItem
				? _appliedManufacturedItemTotalAmountTextColor
				: _defaultManufacturedItemTotalAmountTextColor;
		}

		/// <summary>
		/// Resets the slot, text and counts only; colors, the check image and the total label color
		/// keep what the last SetContent set.
		/// </summary>
		public override void ClearContent()
		{
			_itemSlotUIView.ClearContent();
			Name = String.Empty;
			TotalQuantity = 0;
			CurrentQuantity = 0;
			_textScrollerView.StopScroll();
		}

		public void Select()
		{
			_selectableUiElement.Select();
		}

		public void OnOutputItemBoxSelected()
		{
			_textScrollerView.StartScroll();
		}

		public void OnOutputItemBoxDeselected()
		{
			_textScrollerView.StopScroll();
		}

		/// <summary>
		/// Notifies the owning list, which records this row's position as the last selected one,
		/// then starts the name scrolling.
		/// </summary>
		public void OnSelect(BaseEventData eventData)
		{
			OnSelected?.Invoke(this);
			TextScrollerView.StartScroll();
		}

		public void OnDeselect(BaseEventData eventData)
		{
			TextScrollerView.StopScroll();
		}

		protected override void BindViews() { }

		protected override void UnbindViews() { }
	}

}
