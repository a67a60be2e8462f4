/*
 * Builds quest body text: the delivery data's offering and reward lists are each rendered through
 * their own template with the chosen separator, and then both results fill one result template.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex
{
	public class DeliveryDataTextQuestContent : BaseBodyTextQuestContent
	{
		[SerializeField]
		private DeliveryData _deliveryData;

		[SerializeField]
		private Separator _separator;

		[Header("납품 아이템 목록을 구성하는 텍스트 템플릿")]
		[SerializeField]
		private LocalizedString _offeringListTemplate;

		[Header("보상 목록을 구성하는 텍스트 템플릿")]
		[SerializeField]
		private LocalizedString _rewardListTemplate;

		[Header("납품 아이템 목록 텍스트가 들어갈 텍스트 템플릿 (값 입력 필요함)")]
		[SerializeField]
		private LocalizedString _resultTextTemplate;

		public override string Text
		{
			get
			{
				// Without a result template there is nothing to fill, so neither list is built.
				if (_resultTextTemplate.IsEmpty)
					return string.Empty;

				var offeringListString = DeliveryData.OfferingListToString(_deliveryData.OfferingList, SeparatorToString(_separator), _offeringListTemplate);
				var rewardListString = DeliveryData.RewardListToString(_deliveryData.RewardList, SeparatorToString(_separator), _rewardListTemplate);
				// The offering list becomes the template's first argument and the reward list its
				// second.
				return _resultTextTemplate.GetLocalizedString(offeringListString, rewardListString);
			}
		}

		private string SeparatorToString(Separator separator)
		{
			// NewLine and any unlisted value fall through to a line break.
			return separator switch
			{
				Separator.Comma => ", ",
				Separator.Space => " ",
				_ => "\n",
			};
		}

		private enum Separator
		{
			NewLine,
			Comma,
			Space,
		}
	}
}
