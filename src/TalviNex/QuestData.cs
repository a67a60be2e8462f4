/*
 * Serializable UI-side description of a quest: the QuestType and QuestDataState enums, and
 * QuestData, a snapshot that QuestDataUtility fills from a Quest Machine quest and that the NPC
 * data sets extend with conversation and read info.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// 퀘스트의 타입을 명시합니다.
    /// </summary>
    [Serializable]
    public enum QuestType
    {
        None,
        Main,
        Npc,
        Side,
        Delivery,
        Tutorial,
    }
    
    /// <summary>
    /// 퀘스트의 상태를 명시합니다.
    /// </summary>
    [Serializable]
    public enum QuestDataState
    {
        /// <summary>
        /// Default value, also given to states that don't map; GetQuestDataList drops quests in
        /// this state.
        /// </summary>
        None,
        WaitToStart,
        InProgress,
        Success,
        Disable,
    }
    
    /// <summary>
    /// 퀘스트가 가지고 있는 데이터들을 정의한 클래스
    /// </summary>
    [Serializable]
    public class QuestData
    {
        #region Fields

        [SerializeField] public string ConversationTitle = string.Empty;
        /// <summary>
        /// -1 means no conversation entry is set. IndividualNpcQuestDataSet overwrites it only when
        /// a conversation pair exists for the quest.
        /// </summary>
        [SerializeField] public int ConversationEntryID = -1;
        /// <summary>
        /// Stays true unless the quest's ID is in the NPC set's read list.
        /// </summary>
        [SerializeField] public bool IsNewQuest = true;

        #endregion
        
        #region Properties

        [field: SerializeField] public string ID { get; set; }
        [field: SerializeField] public string Title { get; set; }
        [field: SerializeField] public string Summary { get; set; }
        [field: SerializeField] public QuestType QuestType { get; set; }
        [field: SerializeField] public QuestDataState QuestDataState { get; set; }

        #endregion
    }
}
