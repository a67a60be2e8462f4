// Stand-in for PixelCrushers.QuestMachine.QuestGiver (Quest Machine): a character's list of quests to offer, and giving one to a quester.
namespace PixelCrushers.QuestMachine
{
    public class QuestGiver : IdentifiableQuestListContainer
    {
        // A quest offered here is marked with this giver's id (asked before it is accepted).
        public override Quest AddQuest(Quest quest)
        {
            var instance = base.AddQuest(quest);
            if (instance != null) instance.questGiverID = new StringField(id);
            return instance;
        }

        // The quest leaves the giver's list for the quester's journal, marked with this giver's id, and becomes active.
        public Quest GiveQuestToQuester(Quest quest, string questerID = null)
        {
            var journal = QuestMachine.GetQuestJournal(questerID);
            if (quest == null || journal == null) return null;
            questList.Remove(quest);
            quest.questGiverID = new StringField(id);
            var instance = journal.AddQuest(quest);
            instance.SetState(QuestState.Active);
            return instance;
        }
    }
}
