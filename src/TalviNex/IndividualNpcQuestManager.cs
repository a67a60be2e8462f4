/*
 * Scene manager that forwards quest giving, removal, conversation data and delivery-quest lookups
 * to a private IndividualNPCQuestDataHandler. On enable it clears the handler's default data sets
 * and adds an IndividualNPCQuestDataSaver component. It then clears those sets again before every
 * scene load and starts listening for Quest Machine "Quest State Changed" messages. Each such
 * message for a quest that is not a potion delivery quest takes that quest off its NPC set's read
 * list. GetQuestDataList then reports the quest with IsNewQuest true again.
 */
using System;
using System.Collections.Generic;
using GameplayIngredients;
using TalviNex.Core.Delivery.Potion;
using PixelCrushers;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex
{
    [Serializable]
    public class IndividualNpcQuestManager : Manager, IMessageHandler
    {
        #region Fields

        /// <summary>
        /// Holds all per-NPC data. The properties below hand out its dictionaries directly, so
        /// assigning them replaces the handler's data.
        /// </summary>
        private IndividualNPCQuestDataHandler _dataHandler = new();

        #endregion
        
        #region Properties

        internal Dictionary<string, IndividualNpcQuestDataSet> NpcQuestDataSetDictionary
        {
            get => _dataHandler.DefaultDataSets;
            set => _dataHandler.DefaultDataSets = value;
        }

        internal Dictionary<string, IndividualDeliveryQuestDataSet> DeliveryQuestDataSetDictionary
        {
            get => _dataHandler.DeliveryDataSets;
            set => _dataHandler.DeliveryDataSets = value;
        }

        #endregion
        
        #region Unity Life Cycle

        private void OnEnable()
        {
            Initialize();
            gameObject.AddComponent<IndividualNPCQuestDataSaver>();
            // Subscribed here and removed in OnDisable, so clearing before scene loads happens
            // only while this manager is enabled.
            GameLoader.OnBeforeSceneLoading += Initialize;
            // An empty parameter makes the listener receive this message whatever its parameter.
            MessageSystem.AddListener(this, "Quest State Changed", string.Empty);
        }

        private void OnDisable()
        {
            GameLoader.OnBeforeSceneLoading -= Initialize;
            MessageSystem.RemoveListener(this, "Quest State Changed", string.Empty);
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Clears only the default data sets; the delivery data sets are left as they are here.
        /// </summary>
        private void Initialize()
        {
            _dataHandler.ClearDefaultDataSets();
        }

        #endregion

        #region IMessageHandler

        public void OnMessage(MessageArgs messageArgs)
        {
            // Messages whose sender is not a Quest are ignored.
            if (messageArgs.sender is not PixelCrushers.QuestMachine.Quest quest) return;

            var questID = quest.id.value;
            if (messageArgs.message == "Quest State Changed")
            {
                // NOTE: 배달 퀘스트 관련 읽음 처리는 각 [DeliveryQuestDataBook] 클래스에서 처리합니다.
                if (DeliveryQuestUtility.IsPotionDeliveryQuest(quest)) return;
                
                // If no NPC set holds the quest, the null-conditional skips the removal.
                GetQuestDataSet(questID)?.AlreadyReadQuestIDList.Remove(questID);
            }
        }

        #endregion
        
        #region Methods

        public IEnumerable<QuestData> GetIndividualQuestList(string npcName)
        {
            return _dataHandler.GetIndividualQuestList(npcName);
        }

        public void GiveIndividualQuest(string questID, string npcName)
        {
            _dataHandler.GiveIndividualQuest(questID, npcName);
        }

        public void RemoveIndividualQuest(string questID, string npcName)
        {
            _dataHandler.RemoveIndividualQuest(questID, npcName);
        }

        public void SetConversationData(string title, int entryID, string questID)
        {
            // Handler exceptions are logged with this manager as context and then swallowed, so
            // the calling quest action carries on.
            try
            {
                _dataHandler.SetConversationData(title, entryID, questID);
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
            }
        }

        public IndividualNpcQuestDataSet GetQuestDataSet(string questID)
        {
            return _dataHandler.GetQuestDataSet(questID);
        }

        #region Potion Methods

        /// <summary>
        /// 퀘스트 관련 데이터 초기화가 끝났을 때 마킹하는 메서드
        /// </summary>
        public void MarkDeliveryQuestInitialized(string npcID)
        {
            _dataHandler.MarkDeliveryQuestInitialized(npcID);
        }

        public IndividualDeliveryQuestDataSet GetDeliveryQuestDataSetByNPCName(string npcName)
        {
            return _dataHandler.GetDeliveryQuestDataSetByNPCName(npcName);
        }

        public IndividualDeliveryQuestDataSet GetDeliveryQuestDataSetByQuestID(string questID)
        {
            return _dataHandler.GetDeliveryQuestDataSetByQuestID(questID);
        }

        public List<DeliveryQuestData> GetDeliveryQuestDataList(string npcName)
        {
            return _dataHandler.GetDeliveryQuestDataList(npcName);
        }
        #endregion
        #endregion
    }
}
