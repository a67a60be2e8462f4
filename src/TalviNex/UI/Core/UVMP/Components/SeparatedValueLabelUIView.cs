/*
 * Shows a pair of strings in two TextMeshPro labels. Each string is a property that reads and
 * writes its label's text directly, and SetContent writes both.
 */
#pragma warning disable CS0618

using TMPro;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.UI.Core.UVMP.Components
{
	[MovedFrom(true, "TalviNex.UI.UVMP.Views")]
	public class SeparatedValueLabelUIView : UIView
	{
		[SerializeField]
		private TextMeshProUGUI _leftTextView;
		
		[SerializeField]
		private TextMeshProUGUI _rightTextView;

		public string LeftValue
		{
			get => _leftTextView.text;
			set => _leftTextView.text = value;
		}
		public string RightValue
		{
			get => _rightTextView.text;
			set => _rightTextView.text = value;
		}

		public void SetContent(string leftValue, string rightValue)
		{
			LeftValue = leftValue;
			RightValue = rightValue;
		}
	}
}
