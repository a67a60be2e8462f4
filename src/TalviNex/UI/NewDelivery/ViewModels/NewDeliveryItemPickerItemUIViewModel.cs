/*
 * One cell of the item picker grid. Each property setter stores its value and pushes it at once to
 * a serialized Image, so the cached state and the visuals stay in step. The parent picker fills
 * cells through SetContent and ClearContent and drives IsSelected to move the cursor.
 */
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.NewDelivery.Shared.Models;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.NewDelivery.ViewModels
{
#pragma warning disable IDE1006 // Naming Styles
	public class NewDeliveryItemPickerItemUIViewModel : ListContainerItemUIViewModel<INewDeliveryItemPickerItemUISchema>
	{
		private Sprite _icon;
		private Color _iconColor;
		private bool _visibleCheck;
		private bool _isSelected;

		[SerializeField]
		private Image _frameView;

		[SerializeField]
		private Image _iconView;

		[SerializeField]
		private Image _checkIconView;

		[SerializeField]
		private Image _cursorIconView;

		public Sprite Icon
        {
			get => _icon;
			set
            {
				_icon = value;
				_iconView.sprite = value;
				// Unity's implicit bool conversion on the sprite disables the icon image when the
				// sprite is null or destroyed.
				_iconView.enabled = value;
            }
        }

		public Color IconColor
        {
			get => _iconColor;
			set
            {
				_iconColor = value;
				_iconView.color = value;
			}
        }

		public bool VisibleCheck
        {
			get => _visibleCheck;
			set
            {
				_visibleCheck = value;
				_checkIconView.enabled = value;
			}
        }

		public bool IsSelected
        {
			get => _isSelected;
			set
            {
				_isSelected = value;
				_cursorIconView.enabled = value;
            }
        }

		public override void ClearContent()
		{
			Icon = null;
			// White is the reset tint, so a later sprite is drawn without colour change until
			// SetContent supplies a colour.
			IconColor = Color.white;
			VisibleCheck = false;
			IsSelected = false;
		}

		public override void SetContent(INewDeliveryItemPickerItemUISchema itemModel)
		{
			Icon = itemModel.Icon;
			IconColor = itemModel.Color;
			VisibleCheck = itemModel.VisibleCheck;

			// Selection is cleared on every content change; the parent picker's SetIndex reapplies
			// the cursor right after filling the cells.
			IsSelected = false;
		}

        protected override void BindViews() { }
        protected override void UnbindViews() { }
    }
#pragma warning restore IDE1006 // Naming Styles
}
