/*
 * Per-NPC quest record built on QuestDataSet. It holds the quest IDs one NPC offers and,
 * optionally, a conversation title and entry pair for each quest. AddQuest and RemoveQuest keep
 * QuestIDList free of duplicates, and AddConversationData inserts or replaces the pair for a quest
 * ID. GetQuestDataList turns the stored IDs into QuestData snapshots from live Quest Machine
 * instances. It drops quests that are missing or in None or Success state, and merges read flags
 * and conversation pairs into the rest.
 */
using System;
using System.Collections.Generic;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class IndividualNpcQuestDataSet : QuestDataSet
    {
        /// <summary>
        /// Value type, so a Find miss returns default(ConversationData), with null strings and
        /// entry 0. Callers compare against that default to mean "not found".
        /// </summary>
        [Serializable]
        private struct ConversationData
        {
            public string QuestID;
            public string ConversationTitle;
            public int ConversationEntryID;

            public ConversationData(string questID, string conversationTitle, int conversationEntryID)
            {
                QuestID = questID;
                ConversationTitle = conversationTitle;
                ConversationEntryID = conversationEntryID;
            }
        }

        [SerializeField] private List<ConversationData> _conversationDataList = new List<ConversationData>();

        /// <summary>
        /// The argument is stored as NPCName, the NPC this set belongs to.
        /// </summary>
        public IndividualNpcQuestDataSet(string id)
        {
            NPCName = id;
        }

        public void AddQuest(string questID)
        {
            // Keeps each quest ID in the list at most once.
            if (!QuestIDList.Contains(questID))
            {
                QuestIDList.Add(questID);
            }
        }

        public void AddConversationData(string questID, string conversationTitle, int conversationEntryID)
        {
            // Recreated if null, so the Find below always has a list to search.
            if (_conversationDataList == null)
            {
                _conversationDataList = new List<ConversationData>();
            }

            var conversationData = _conversationDataList.Find(x => x.QuestID == questID);
            if (conversationData.Equals(default(ConversationData)))
            {
                var newConversationData = new ConversationData(questID, conversationTitle, conversationEntryID);
                _conversationDataList.Add(newConversationData);
            }
            else
            {
                // Find returned a copy of the struct, so the stored element is removed and the
                // edited copy appended. The updated entry therefore moves to the end of the list.
                _conversationDataList.Remove(conversationData);
                conversationData.ConversationTitle = conversationTitle;
                conversationData.ConversationEntryID = conversationEntryID;
                _conversationDataList.Add(conversationData);
            }
        }

        public List<QuestData> GetQuestDataList()
        {
            var questDataList = new List<QuestData>();
            if (QuestIDList != null && QuestIDList.Count > 0)
            {
                foreach (var questID in QuestIDList)
                {
                    // CreateQuestData ignores SetQuestData's result. Every false path leaves
                    // QuestDataState at None (for example a potion delivery quest), so the switch
                    // below drops it.
                    QuestData questData = CreateQuestData(questID);
                    // NOTE: LuaFunction에서 [None] 값의 QuestData 가 들어오고 있었습니다.
                    if (questData != null)
                    {
                        // Only states other than None and Success reach the list, such as
                        // WaitToStart, InProgress and Disable.
                        switch (questData.QuestDataState)
                        {
                            case QuestDataState.None:
                            case QuestDataState.Success:
                                // NOTE: [None] 그리고 [Success] 값은 리스트에 추가하지 않음
                                break;
                            default:
                                // SetQuestData always sets IsNewQuest to true, and IDs already
                                // marked read switch it back to false.
                                if (AlreadyReadQuestIDList.Contains(questID))
                                {
                                    questData.IsNewQuest = false;
                                }

                                // A null list or a miss yields the default struct, so the quest
                                // keeps ConversationTitle empty and ConversationEntryID -1.
                                var conversationData = _conversationDataList != null ? _conversationDataList.Find(x => x.QuestID == questID) : default(ConversationData);
                                if (!conversationData.Equals(default(ConversationData)))
                                {
                                    questData.ConversationTitle = conversationData.ConversationTitle;
                                    questData.ConversationEntryID = conversationData.ConversationEntryID;
                                }

                                questDataList.Add(questData);
                                break;
                        }
                    }
                }
            }

            return questDataList;
        }

        private QuestData CreateQuestData(string questID)
        {
            // Returns null when Quest Machine has no instance for the ID, and GetQuestDataList
            // then skips that ID.
            var quest = QuestMachine.GetQuestInstance(questID);
            if (quest != null)
            {
                var questData = new QuestData();
                questData.SetQuestData(quest);
                return questData;
            }

            return null;
        }

        public void RemoveQuest(string questID)
        {
            // AddQuest keeps at most one copy, so a single Remove clears the ID.
            if (QuestIDList.Contains(questID))
            {
                QuestIDList.Remove(questID);
            }
        }
    }
}
