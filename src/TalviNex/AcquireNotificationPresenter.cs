/*
 * Fills a pooled side-notification line from an acquire message. Text, icon and key-guide state
 * are set first, then extras that depend on the concrete line type.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TalviNex
{
	public class AcquireNotificationPresenter : SideNotificationPresenter<IAcquireMessageFormat>
	{
		protected override void SetView(NotificationSingleLineUI viewer, IAcquireMessageFormat data)
		{
			switch (viewer)
			{
				case SingleLineUI singleLineUI:
					singleLineUI.SetText(data.Text);
					singleLineUI.SetIcon(data.Icon);
					singleLineUI.SetKeyGuideIconVisibility(data.ShowKeyGuideIcon);

					switch (viewer)
					{
						case AcquireSingleLineUI acquireSingleLineUI:
							acquireSingleLineUI.SetStoreSign(data is AcquireStorageMessageFormat);
							break;
						// The when clause needs both an encyclopedia line and an encyclopedia
						// payload; any other payload on that line gets only the common fields.
						case EncyclopediaSingleLineUI encyclopediaSingleLineUI when data is EncyclopediaMessageFormat encyclopediaData:
							encyclopediaSingleLineUI.SetFrameType(encyclopediaData.FrameType);
							encyclopediaSingleLineUI.SetSuperscript(encyclopediaData.Superscript);
							break;
					}
					break;
			}
		}
	}
}
