/*
 * Renders one story-progression row as "N. title". N is the one-based index, and the title is the
 * first Journal content of the node's Active-state info. Active nodes are coloured red and all
 * other nodes grey through a TextMeshPro rich-text tag. ClearContent resets the row to "N/A".
 */
using System.Linq;
using PixelCrushers.QuestMachine;
using TalviNex.UI.Core.UVMP;
using TalviNex.UI.Core.UVMP.Components;
using TMPro;
using UnityEngine;
using QuestNode = PixelCrushers.QuestMachine.QuestNode;

namespace TalviNex.UI.Quest.ViewModels
{
    public class
        QuestNodeListContainerItemUIViewModel : ListContainerItemUIViewModel<
            QuestNodeListContainerItemModel>
    {
        // 屬性

        [SerializeField] private TextMeshProUGUI _titleTextLabelView;

        // 函式

        protected override void BindViews()
        {
        }

        protected override void UnbindViews()
        {
        }

        public override void ClearContent()
        {
            _titleTextLabelView.text = "N/A";
        }

        public override void SetContent(QuestNodeListContainerItemModel itemModel)
        {
            var questNode = itemModel.QuestNode;

            // Index 0 is shown as "1."; a null title interpolates as empty, giving "1. ".
            var runtimeTitleText =
                $"{itemModel.Index + 1}. {GetQuestNodeTitle(itemModel.QuestNode)}";

            var colorString =
                questNode.GetState() == QuestNodeState.Active
                    ? "#ff0000"
                    : "#8C8C8C";

            _titleTextLabelView.text =
                @$"<color={colorString}>{runtimeTitleText}</color>";
        }

        private string GetQuestNodeTitle(QuestNode questNode)
        {
            var stateInfo =
                questNode.GetStateInfo(QuestNodeState.Active);

            var headingContentList =
                stateInfo?.GetContentList(QuestContentCategory.Journal);

            // Returns null when the node has no Active-state info or no Journal content.
            return headingContentList?.FirstOrDefault()
                ?.runtimeText;
        }
    }
}
