// Stand-in for PixelCrushers.QuestMachine.QuestListContainer (Quest Machine): a component holding quest instances, with its save data shape.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.QuestMachine
{
    public class QuestListContainer : MonoBehaviour
    {
        [Serializable]
        public class StaticQuestSaveData
        {
            public byte[] bytes;
        }

        [Serializable]
        public class SaveData
        {
            public List<string> staticQuestIds = new List<string>();
            public List<StaticQuestSaveData> staticQuestData = new List<StaticQuestSaveData>();
            public List<string> proceduralQuests = new List<string>();
            public List<string> deletedStaticQuests = new List<string>();
            public List<string> addedStaticQuests = new List<string>();
        }

        public List<Quest> questList = new List<Quest>();

        public virtual Quest AddQuest(Quest quest)
        {
            if (quest == null) return null;
            var instance = quest.isInstance ? quest : quest.Clone();
            if (!questList.Contains(instance)) questList.Add(instance);
            return instance;
        }

        public virtual void DeleteQuest(Quest quest)
        {
            if (quest != null) questList.Remove(quest);
        }

        public Quest FindQuest(string questID) => string.IsNullOrEmpty(questID) ? null : questList.Find(q => q != null && q.id.value == questID);
        public Quest FindQuest(StringField questID) => FindQuest(StringField.GetStringValue(questID));
    }
}
