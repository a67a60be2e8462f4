/*
 * Saves, under a fixed key, the title and group text-table field ID of the active quest in the
 * attached journal whose group field ID is lowest; Load does nothing.
 */
using PixelCrushers.QuestMachine;
using TalviNex.Save;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public struct CurrentTopPriorityQuestData
    {
        public string Title;
        public int QuestCategory;
    }

    [RequireComponent(typeof(QuestJournal))]
    public class CurrentTopPriorityQuestTitleSaver : AbstractMonoSavable
    {
        [SerializeField] private QuestJournal _questJournal;
        protected override void OnEnable()
        {
            Priority = TalviNex.Save.OrderableOperation.Priority.High;
            base.OnEnable();
        }

        public override IEnumerator Save()
        {
            CurrentTopPriorityQuestData topPriorityQuest = FindTopPriorityQuestTitle(_questJournal.questList);
            SaveFunction.Save("Player_Quest_Current_TopPriority_Title", topPriorityQuest);

            yield break;
        }

        public override IEnumerator Load()
        {
            yield break;
        }

        private CurrentTopPriorityQuestData FindTopPriorityQuestTitle(List<PixelCrushers.QuestMachine.Quest> quests)
        {
            CurrentTopPriorityQuestData data = new CurrentTopPriorityQuestData();
            // Starting at int.MaxValue lets the first active quest always qualify; with no active
            // quests the saved Title stays empty and QuestCategory stays int.MaxValue.
            data.QuestCategory = int.MaxValue;
            data.Title = string.Empty;
            foreach (var quest in quests)
            {
                if (quest.GetState() == QuestState.Active)
                {
                    // Using >= means a later quest with an equal ID replaces an earlier one, so
                    // active IDs 3 then 3 save the second title.
                    if (data.QuestCategory >= quest.group.textTableFieldID)
                    {
                        data.Title = quest.title.value;
                        data.QuestCategory = quest.group.textTableFieldID;
                    }
                }
            }

            return data;
        }
    }
}
