/*
 * Shows hold progress as an Image fill. The frame and fill appear only while currentValue lies
 * strictly between visibleValue and maxValue. fillAmount is currentValue / maxValue clamped to
 * 0..1, and OnEnable resets the display to hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Components.Prompt
{
	public class HoldInputProgressUIView : UIView
	{
		[SerializeField]
		private Image _performTimeView;

		[SerializeField]
		private GameObject _frameView;

		private void OnEnable()
		{
			SetProgress(0.0f);
		}

		public void SetProgress(float currentValue, float visibleValue = 0.1f, float maxValue = 1.0f)
		{
            var visible = visibleValue < currentValue && currentValue < maxValue;
            _frameView.SetActive(visible);
			_performTimeView.enabled = visible;
			_performTimeView.fillAmount = Mathf.Clamp01(currentValue / maxValue);
		}
	}
}
