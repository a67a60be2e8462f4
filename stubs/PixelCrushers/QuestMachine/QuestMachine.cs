// Stand-in for PixelCrushers.QuestMachine.QuestMachine (Quest Machine): registry of quest assets and quest lists, and quest and node state by id.
using System.Collections.Generic;

namespace PixelCrushers.QuestMachine
{
    public static class QuestMachine
    {
        static readonly Dictionary<string, Quest> s_questAssets = new Dictionary<string, Quest>();
        static readonly List<IdentifiableQuestListContainer> s_containers = new List<IdentifiableQuestListContainer>();

        public static void RegisterQuestAsset(Quest quest)
        {
            if (quest != null && !string.IsNullOrEmpty(quest.id.value)) s_questAssets[quest.id.value] = quest;
        }

        public static void UnregisterAllQuestAssets() => s_questAssets.Clear();

        public static Quest GetQuestAsset(string questID) => questID != null && s_questAssets.TryGetValue(questID, out var q) ? q : null;
        public static Quest GetQuestAsset(StringField questID) => GetQuestAsset(StringField.GetStringValue(questID));

        public static void RegisterQuestListContainer(IdentifiableQuestListContainer container)
        {
            if (container != null && !s_containers.Contains(container)) s_containers.Add(container);
        }

        public static void UnregisterQuestListContainer(IdentifiableQuestListContainer container) => s_containers.Remove(container);

        public static IdentifiableQuestListContainer GetQuestListContainer(string id)
        {
            s_containers.RemoveAll(c => c == null);
            return s_containers.Find(c => c.id.value == id);
        }

        // With no id, the first journal registered (the player's).
        public static QuestJournal GetQuestJournal(string id = null)
        {
            s_containers.RemoveAll(c => c == null);
            foreach (var c in s_containers)
                if (c is QuestJournal j && (string.IsNullOrEmpty(id) || j.id.value == id)) return j;
            return null;
        }

        // Journals first, then the other lists (quest givers).
        public static Quest GetQuestInstance(string questID, string questerID = null)
        {
            if (string.IsNullOrEmpty(questID)) return null;
            s_containers.RemoveAll(c => c == null);
            if (!string.IsNullOrEmpty(questerID)) return GetQuestListContainer(questerID)?.FindQuest(questID);
            foreach (var c in s_containers)
                if (c is QuestJournal && c.FindQuest(questID) is Quest q) return q;
            foreach (var c in s_containers)
                if (c.FindQuest(questID) is Quest q) return q;
            return null;
        }

        public static Quest GetQuestInstance(StringField questID, StringField questerID = null) =>
            GetQuestInstance(StringField.GetStringValue(questID), questerID?.value);

        public static QuestState GetQuestState(string questID, string questerID = null) =>
            GetQuestInstance(questID, questerID)?.GetState() ?? QuestState.WaitingToStart;

        public static QuestState GetQuestState(StringField questID, StringField questerID = null) =>
            GetQuestState(StringField.GetStringValue(questID), questerID?.value);

        public static void SetQuestState(string questID, QuestState state, string questerID = null) =>
            GetQuestInstance(questID, questerID)?.SetState(state);

        public static void SetQuestNodeState(string questID, string questNodeID, QuestNodeState state, string questerID = null) =>
            GetQuestInstance(questID, questerID)?.GetNode(questNodeID)?.SetState(state);

        // Gives the registered quest asset to the quester's journal and activates it.
        public static Quest GiveQuest(string questID, string questerID = null)
        {
            var journal = GetQuestJournal(questerID);
            var asset = GetQuestAsset(questID);
            if (journal == null || asset == null)
            {
                UnityEngine.Debug.LogWarning($"Quest Machine: Can't give quest '{questID}' (no journal or no quest asset registered).");
                return null;
            }
            var quest = journal.FindQuest(questID) ?? journal.AddQuest(asset);
            if (quest.GetState() == QuestState.WaitingToStart) quest.SetState(QuestState.Active);
            return quest;
        }
    }
}
