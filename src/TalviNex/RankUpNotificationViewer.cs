/*
 * Large centre notification for a rank increase. It is filled from a payload's icon, target name
 * and label, and it plays one inspector-set animator state for an inspector-set duration.
 */
using TalviNex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex
{
	public struct RankUpMessageFormat : INotificationArgument
	{
		public bool IsValid => true;

		public Sprite Icon       { get; }
		public string TargetName { get; }
		public string Label      { get; }

		public RankUpMessageFormat(Sprite icon, string targetName, string label)
		{
			Icon       = icon;
			TargetName = targetName;
			Label      = label;
		}
	}
	
	public class RankUpNotificationViewer : LargeCenterNotificationViewer
	{
		[SerializeField] Image    _targetIconImage;
		[SerializeField] TMP_Text _targetNameText;
		[SerializeField] TMP_Text _labelText;
		[SerializeField] float    _duration = 3f;
		[SerializeField] string   _animationStateName = "Enter";
		
		protected override float  _endTime            => _duration;
		protected override string _animatorStateName => _animationStateName;

		public override void Initialize(INotificationArgument data)
		{
			base.Initialize(data);
			var rankUpData = (RankUpMessageFormat) data;

			// Each view is optional; a missing reference skips only that field.
			if (_targetIconImage)
			{
				_targetIconImage.sprite = rankUpData.Icon;
				// Resizes the image to the icon's own pixel size, so icons of different sizes keep
				// their proportions.
				_targetIconImage.SetNativeSize();
			}

			if (_targetNameText)
			{
				_targetNameText.text = rankUpData.TargetName;
			}

			if (_labelText)
			{
				_labelText.text = rankUpData.Label;
			}
		}
	}
}
