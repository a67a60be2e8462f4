/*
 * Returns quest body text resolved from a localized string each time runtimeText is read.
 */
using PixelCrushers.QuestMachine;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
	public class LocalizedBodyTextQuestContent : BodyTextQuestContent
	{
		[SerializeField]
		private LocalizedString _bodyText;

		public override string runtimeText { get { return _bodyText.GetLocalizedString(); } }
	}
}
