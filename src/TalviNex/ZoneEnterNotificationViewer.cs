/*
 * Large centre notification for entering a zone. It hands the payload's localized string to a
 * LocalizeStringEvent, so the text follows the active locale.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;

namespace TalviNex
{
	public struct ZoneEnterMessageFormat : INotificationArgument
	{
		public readonly LocalizedString ZoneEnterText;
		/// <summary>
		/// A payload built with a null string, or left at default, is invalid and skipped by the
		/// presenter.
		/// </summary>
		public bool IsValid => ZoneEnterText != null;

		public ZoneEnterMessageFormat(LocalizedString zoneEnterText)
		{
			ZoneEnterText = zoneEnterText;
		}
	}


	public class ZoneEnterNotificationViewer : LargeCenterNotificationViewer
	{
		[SerializeField] LocalizeStringEvent _zoneEnterText;
		[SerializeField] string              _animationStateName = "Enter";
		[SerializeField] float               _duration           = 3f;

		protected override float  _endTime            => _duration;
		protected override string _animatorStateName => _animationStateName;

		public override void Initialize(INotificationArgument data)
		{
			base.Initialize(data);
			// Direct cast; the presenter routes only zone-enter payloads to this prefab.
			var zoneEnterData = (ZoneEnterMessageFormat) data;
			_zoneEnterText.StringReference = zoneEnterData.ZoneEnterText;
		}
	}
}
