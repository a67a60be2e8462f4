// Stand-in for PixelCrushers.QuestMachine.IdentifiableQuestListContainer (Quest Machine): a quest list with an id, registered with QuestMachine while enabled.
namespace PixelCrushers.QuestMachine
{
    public class IdentifiableQuestListContainer : QuestListContainer
    {
        public StringField id = new StringField();

        protected virtual void OnEnable() => QuestMachine.RegisterQuestListContainer(this);
        protected virtual void OnDisable() => QuestMachine.UnregisterQuestListContainer(this);
    }
}
