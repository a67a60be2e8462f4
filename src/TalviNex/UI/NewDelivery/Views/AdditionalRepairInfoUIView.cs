/*
 * Repair info panel with a name label, a two-layer gauge and a repair-amount label. SetValues
 * draws the current and projected fill as fractions of max and prints the floored totals.
 */
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;

namespace TalviNex.UI.NewDelivery.Views
{
#pragma warning disable IDE1006 // Naming Styles
	public class AdditionalRepairInfoUIView : UIView
	{
		[SerializeField]
		private TextMeshProUGUI _nameLabelView;

		[SerializeField]
		private GaugeUIView _gaugeView;

		[SerializeField]
		private TextMeshProUGUI _repairAmountView;

		public void SetName(string name)
		{
			this._nameLabelView.text = name;
		}

		public void SetValues(float current, float adjusted, float max)
		{
			this._gaugeView.PrimaryAmount = Mathf.Clamp01(current / max);
			this._gaugeView.SecondaryAmount = Mathf.Clamp01((current + adjusted) / max);

			// Example: current 3.6, adjusted 2.5 and max 10 give gauge fills of 0.36 and 0.61,
			// newValue floor(6.1) = 6, a floored current of 3, and the text "6 / 10" and "+ 3".
			var newValue = Mathf.Clamp(Mathf.Floor(current + adjusted), 0, max);
			current = Mathf.FloorToInt(current);
			// The gain is measured between floored values, so it can differ from floor(adjusted);
			// in the example it is 3 rather than 2.
			var adjustedValue = Mathf.FloorToInt(newValue - current);

			this._gaugeView.OverlayText = $"{newValue} / {max}";
			this._repairAmountView.text = $"+ {adjustedValue}";
		}
	}
#pragma warning restore IDE1006 // Naming Styles
}
