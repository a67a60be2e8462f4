/*
 * Builds the body text of a generated delivery quest. It reads the quest's delivery data and
 * offering list, then turns the offering and reward lists into strings using the chosen separator
 * and the per-list templates. Both strings are filled into a localized result template. Theme
 * exposes the quest's level theme when its data is potion delivery data.
 */
using PixelCrushers.QuestMachine;
using TalviNex.LevelTheme;
using UnityEngine;
using UnityEngine.Localization;

namespace TalviNex.Core.Delivery.Potion
{
    /// <summary>
    /// Generate 된 TextQuest 에 있는 넘겨줄 아이템 개수 정보를 기반으로 텍스트 생성하기
    /// </summary>
    public class PotionDeliveryDataTextQuestContent : BaseBodyTextQuestContent
    {
        private enum Separator { NewLine, Comma, Space }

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
                // Without a result template there is nothing to fill, so empty text is returned
                // before any quest data is read.
                if (_resultTextTemplate.IsEmpty)
                {
                    return string.Empty;
                }

                var deliveryData = DeliveryQuestUtility.GetDeliveryData(quest);
                var potionDeliveryDataContainer = DeliveryQuestUtility.GetPotionDeliveryQuestDataContainer(quest);
                var offeringItems = potionDeliveryDataContainer.OfferingList;

                // Missing delivery data shows the placeholder N/A instead of a half-filled
                // template.
                if (!deliveryData)
                {
                    return "N/A";
                }

                // The same separator string is passed to both list builders, so offerings and
                // rewards are laid out alike.
                var offeringListString = DeliveryData.OfferingListToString(offeringItems, SeparatorToString(_separator), _offeringListTemplate);
                var rewardListString = DeliveryData.RewardListToString(deliveryData.RewardList, SeparatorToString(_separator), _rewardListTemplate);

                // The offering text fills the template's first format argument and the reward text
                // its second.
                return _resultTextTemplate.GetLocalizedString(offeringListString, rewardListString);
            }
        }

        public LevelThemeType Theme
        {
            get
            {
                // The as cast yields null for any DeliveryData that is not PotionDeliveryData, and
                // that case maps to LevelThemeType.Unknown.
                var potionDeliveryData = DeliveryQuestUtility.GetDeliveryData(quest) as PotionDeliveryData;
                return potionDeliveryData != null ? potionDeliveryData.LevelThemeType : LevelThemeType.Unknown;
            }
        }

        /// <summary>
        /// NewLine, and any value not listed in the switch, falls through to a line break.
        /// </summary>
        private string SeparatorToString(Separator separator)
        {
            return separator switch
            {
                Separator.Comma => ", ",
                Separator.Space => " ",
                _ => "\n"
            };
        }
    }
}
