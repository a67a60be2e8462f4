/*
 * Holds two NPC-name-keyed dictionaries of request data, one for regular requests and one for
 * potion delivery requests, which the saver stores and replaces whole. Regular data sets appear
 * only when GiveIndividualQuest is called. Delivery data sets are created on any lookup by a
 * non-empty name. Their QuestIDList fills up as GetDeliveryQuestDataList scans the Quest Machine
 * journal for that giver's potion delivery quests. Lookups by quest ID scan every data set in
 * turn.
 */
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.QuestMachine;
using TalviNex.Core.Delivery.Potion;

namespace TalviNex
{
    /// <summary>
    /// The requests each character holds, by character name: the regular ones given through GiveIndividualQuest,
    /// and the potion delivery requests the character gave, found in the quest journal by their giver.
    /// </summary>
    public class IndividualNPCQuestDataHandler
    {
        public Dictionary<string, IndividualNpcQuestDataSet> DefaultDataSets { get; set; }
        public Dictionary<string, IndividualDeliveryQuestDataSet> DeliveryDataSets { get; set; }

        public IndividualNPCQuestDataHandler()
            : this(new Dictionary<string, IndividualNpcQuestDataSet>(), new Dictionary<string, IndividualDeliveryQuestDataSet>())
        {
        }

        public IndividualNPCQuestDataHandler(Dictionary<string, IndividualNpcQuestDataSet> defaultDataSets,
            Dictionary<string, IndividualDeliveryQuestDataSet> deliveryDataSets)
        {
            // Null arguments become empty dictionaries, so the properties start non-null.
            DefaultDataSets = defaultDataSets ?? new Dictionary<string, IndividualNpcQuestDataSet>();
            DeliveryDataSets = deliveryDataSets ?? new Dictionary<string, IndividualDeliveryQuestDataSet>();
        }

        public void ClearDefaultDataSets() => DefaultDataSets.Clear();

        #region Regular requests

        private IndividualNpcQuestDataSet GetOrCreateDefaultDataSet(string npcName)
        {
            // A null npcName makes Dictionary throw ArgumentNullException here.
            if (!DefaultDataSets.TryGetValue(npcName, out var dataSet))
            {
                dataSet = new IndividualNpcQuestDataSet(npcName);
                DefaultDataSets.Add(npcName, dataSet);
            }

            return dataSet;
        }

        public IEnumerable<QuestData> GetIndividualQuestList(string npcName)
        {
            // An unknown name gives an empty list and creates no data set.
            return DefaultDataSets.TryGetValue(npcName, out var dataSet) ? dataSet.GetQuestDataList() : new List<QuestData>();
        }

        public void GiveIndividualQuest(string questID, string npcName) => GetOrCreateDefaultDataSet(npcName).AddQuest(questID);

        public void RemoveIndividualQuest(string questID, string npcName)
        {
            if (DefaultDataSets.TryGetValue(npcName, out var dataSet))
                dataSet.RemoveQuest(questID);
        }

        /// <summary>
        /// Links a request to the conversation entry it is talked about in. Throws when no character holds it.
        /// </summary>
        public void SetConversationData(string title, int entryID, string questID)
        {
            var dataSet = GetQuestDataSet(questID)
                          ?? throw new KeyNotFoundException($"[{nameof(IndividualNPCQuestDataHandler)}] '{questID}' 의뢰를 가진 캐릭터가 없습니다.");
            dataSet.AddConversationData(questID, title, entryID);
        }

        public IndividualNpcQuestDataSet GetQuestDataSet(string questID)
        {
            // If several characters hold the same ID, dictionary order decides which data set is
            // returned.
            return DefaultDataSets.Values.FirstOrDefault(dataSet => dataSet.QuestIDList.Contains(questID));
        }

        #endregion

        #region Potion delivery requests

        private IndividualDeliveryQuestDataSet GetOrCreateDeliveryDataSet(string npcName)
        {
            if (!DeliveryDataSets.TryGetValue(npcName, out var dataSet))
            {
                dataSet = new IndividualDeliveryQuestDataSet(npcName);
                DeliveryDataSets.Add(npcName, dataSet);
            }

            return dataSet;
        }

        public void MarkDeliveryQuestInitialized(string npcName) => GetOrCreateDeliveryDataSet(npcName).IsInitialized = true;

        public IndividualDeliveryQuestDataSet GetDeliveryQuestDataSetByNPCName(string npcName)
        {
            // Any non-empty name, even one no quest uses, adds a stored data set, so lookups grow
            // the dictionary.
            return string.IsNullOrEmpty(npcName) ? null : GetOrCreateDeliveryDataSet(npcName);
        }

        public IndividualDeliveryQuestDataSet GetDeliveryQuestDataSetByQuestID(string questID)
        {
            var dataSet = DeliveryDataSets.Values.FirstOrDefault(x => x.QuestIDList.Contains(questID));
            if (dataSet != null)
                return dataSet;

            // Falls back to the journal quest's giver ID. An unknown quest gives a null giver, and
            // so a null result.
            var giver = QuestMachine.GetQuestInstance(questID)?.questGiverID?.value;
            return GetDeliveryQuestDataSetByNPCName(giver);
        }

        /// <summary>
        /// The potion delivery requests of the character that are under way (not yet succeeded), with the ones
        /// read marked as not new.
        /// </summary>
        public List<DeliveryQuestData> GetDeliveryQuestDataList(string npcName)
        {
            var result = new List<DeliveryQuestData>();
            var dataSet = GetDeliveryQuestDataSetByNPCName(npcName);
            var journal = QuestMachine.GetQuestJournal();
            if (dataSet == null || journal == null)
                return result;

            foreach (var quest in journal.questList)
            {
                // Keeps only potion delivery quests whose giver is exactly this character.
                if (quest == null || quest.questGiverID?.value != npcName || !quest.IsPotionDeliveryQuest())
                    continue;

                var questID = quest.id.value;
                // Records the ID so GetDeliveryQuestDataSetByQuestID later finds this data set
                // without asking the journal.
                if (!dataSet.QuestIDList.Contains(questID))
                    dataSet.QuestIDList.Add(questID);

                var questData = new DeliveryQuestData();
                // A quest SetDeliveryQuestData rejects is skipped, but its ID stays recorded
                // above.
                if (!questData.SetDeliveryQuestData(questID))
                    continue;
                // Quests in state None or Success are left out of the result.
                if (questData.QuestDataState == QuestDataState.None || questData.QuestDataState == QuestDataState.Success)
                    continue;

                // Unread quests keep the IsNewQuest value DeliveryQuestData gives them.
                if (dataSet.AlreadyReadQuestIDList.Contains(questID))
                    questData.IsNewQuest = false;
                result.Add(questData);
            }

            return result;
        }

        #endregion
    }
}
