/*
 * Info panel that shows an item name with an optional theme and dimension. It activates the
 * dimension sub-view only for a given dimension, and the property container only when a theme or
 * dimension exists.
 */
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Views
{
#pragma warning disable IDE1006 // Naming Styles
	public class AdditionalReformInfoUIView : UIView
	{
		[SerializeField]
		private TextMeshProUGUI _nameLabelView;

		[SerializeField]
		private GameObject _propInfoContainer;

		[SerializeField]
		private TextMeshProUGUI _themeNameLabelView;

		[SerializeField]
		private SeparatedValueLabelUIView _dimensionView;

		public void SetContent(string name, string theme = null, Vector2Int? dimension = null)
		{
			this._nameLabelView.text = name;
			// A null theme is still written to the label; the container check below decides
			// whether it is visible.
			this._themeNameLabelView.text = theme;

			if (dimension.HasValue)
			{
				this._dimensionView.gameObject.SetActive(true);
				// Each component is converted to an integer string, so (4, 1) shows "4" and "1" in
				// the two label parts.
				this._dimensionView.SetContent(dimension.Value.x.ToString(), dimension.Value.y.ToString());
			}
			else
			{
				this._dimensionView.gameObject.SetActive(false);
			}
			// An empty string theme counts as absent, the same as null.
			this._propInfoContainer.SetActive(!string.IsNullOrEmpty(theme) || dimension != null);
		}
	}
#pragma warning restore IDE1006 // Naming Styles
}
