/*
 * Side-notification line with an icon and a key-guide marker; reset clears the icon sprite and
 * shows the marker again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
	public class SingleLineUI : NotificationSingleLineUI
	{
		[SerializeField] private Image      _icon;
		[SerializeField] private GameObject _keyGuideIcon;

		public void SetIcon(Sprite icon)
		{
			_icon.sprite = icon;
			// A null sprite hides the icon object instead of drawing an empty image.
			if (icon == null)
			{
				_icon.gameObject.SetActive(false);
				return;
			}

			_icon.gameObject.SetActive(true);
			_icon.SetNativeSize();
		}

		public override void ResetAll()
		{
			base.ResetAll();

			_icon.sprite = null;
			_keyGuideIcon.SetActive(true);
		}

		public void SetKeyGuideIconVisibility(bool visible)
		{
			_keyGuideIcon.SetActive(visible);
		}
	}
}
