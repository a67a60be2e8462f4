/*
 * Shows one of four key-guide groups, chosen by KeyGuideGroupType, and hides all four on unbind.
 * ChangeKeyGuideGroup only shows the chosen group; it does not hide the others.
 * UpdateSubItemKeyGuide sets the tracking toggle icons for a quest and then shows the sub-item
 * group.
 */
using System;
using PixelCrushers.QuestMachine;
using TalviNex.UI.Core.UVMP;
using UnityEngine;

namespace TalviNex.UI.Quest.ViewModels
{
    public class QuestKeyGuideGroupUIViewModel : UIViewModel
    {
        /// <summary>
        /// Values are explicit, so serialized fields keep their meaning if members are reordered.
        /// </summary>
        [Serializable]
        public enum KeyGuideGroupType
        {
            Item = 0,
            SubItem = 1,
            Detail = 2,
            KeywordItem = 3
        }

        // 屬性

        [SerializeField] private KeyGuideGroup _itemKeyGuideGroup;
        [SerializeField] private KeyGuideGroup _subItemKeyGuideGroup;
        [SerializeField] private KeyGuideGroup _detailKeyGuideGroup;
        [SerializeField] private KeyGuideGroup _keywordItemKeyGuideGroup;
        [SerializeField] private KeyGuideIconSetter _toggleOnKeyGuideIconSetter;
        [SerializeField] private KeyGuideIconSetter _toggleOffKeyGuideIconSetter;

        // 函式

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
            _itemKeyGuideGroup.Hide();
            _subItemKeyGuideGroup.Hide();
            _detailKeyGuideGroup.Hide();
            _keywordItemKeyGuideGroup.Hide();
        }

        public void UpdateSubItemKeyGuide(string questItemID)
        {
            var quest =
                PixelCrushers.QuestMachine.QuestMachine.GetQuestInstance(questItemID);
            // A missing quest gives false. The && below then short-circuits, so showInTrackHUD is
            // never read on null.
            var isStateActive = quest?.GetState() == QuestState.Active;

            // Both icons are hidden unless the quest is active; when it is active, exactly one
            // shows, depending on showInTrackHUD.
            _toggleOnKeyGuideIconSetter.gameObject.SetActive(
                isStateActive && quest.showInTrackHUD);
            _toggleOffKeyGuideIconSetter.gameObject.SetActive(
                isStateActive && !quest.showInTrackHUD);

            ChangeKeyGuideGroup(
                QuestKeyGuideGroupUIViewModel.KeyGuideGroupType.SubItem);
        }

        /// <summary>
        /// Throws for any value outside the four defined members.
        /// </summary>
        public void ChangeKeyGuideGroup(KeyGuideGroupType keyGuideGroupType)
        {
            var keyGuideGroup = keyGuideGroupType switch
            {
                KeyGuideGroupType.Item => _itemKeyGuideGroup,
                KeyGuideGroupType.SubItem => _subItemKeyGuideGroup,
                KeyGuideGroupType.Detail => _detailKeyGuideGroup,
                KeyGuideGroupType.KeywordItem => _keywordItemKeyGuideGroup,
                _ => throw new ArgumentOutOfRangeException(nameof(keyGuideGroupType), keyGuideGroupType, null)
            };

            keyGuideGroup.Show();
        }
    }
}
