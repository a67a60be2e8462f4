/*
 * Shows a message at full opacity, fades the canvas group to zero over _fadeDuration with
 * _fadeEase, then deactivates the object.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Scripting.APIUpdating;

namespace TalviNex.UI.Core.UVMP.Components
{
	[MovedFrom(true, "TalviNex.UI.Core.UVMP.Components.UGUI", null, null)]
	public class ToastMessageUIView : UIView
	{
		[SerializeField]
		private TextMeshProUGUI _messageView;

		[SerializeField]
		private CanvasGroup _canvasGroupView;

		[SerializeField]
		private float _fadeDuration;

		[SerializeField]
		private Ease _fadeEase;

		public void SetContent(string message)
			=> _SetContent(message);

		private void _SetContent(string message)
		{
			gameObject.SetActive(true);

			_canvasGroupView.alpha = 1.0f;
			_messageView.text = message;

			// Killing any running fade first restarts the toast for a new message, so an earlier
			// fade's completion cannot hide it.
			_canvasGroupView.DOKill();
			_canvasGroupView.DOFade(0.0f, _fadeDuration).SetEase(_fadeEase)
			                .OnComplete(() =>
			                {
				                gameObject.SetActive(false);
			                });
		}
	}
}
