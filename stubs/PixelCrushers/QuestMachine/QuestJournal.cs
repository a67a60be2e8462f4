// Stand-in for PixelCrushers.QuestMachine.QuestJournal (Quest Machine): the quester's list of quests; repaints the quest HUD, also on "Refresh UIs".
namespace PixelCrushers.QuestMachine
{
    public class QuestJournal : IdentifiableQuestListContainer, IMessageHandler
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            MessageSystem.AddListener(this, QuestMachineMessages.RefreshUIsMessage, string.Empty);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            MessageSystem.RemoveListener(this);
        }

        public virtual void OnMessage(MessageArgs messageArgs)
        {
            if (messageArgs.message == QuestMachineMessages.RefreshUIsMessage) RepaintUIs();
        }

        public override Quest AddQuest(Quest quest)
        {
            var instance = base.AddQuest(quest);
            RepaintUIs();
            return instance;
        }

        public override void DeleteQuest(Quest quest)
        {
            base.DeleteQuest(quest);
            RepaintUIs();
        }

        public virtual void RepaintUIs()
        {
            QuestMachineConfiguration.instance?.questHUD?.Repaint(this);
        }
    }
}
