// Stand-in for PixelCrushers.QuestMachine.QuestJournal (Quest Machine): the quester's list of quests; shows and repaints the quest HUD as its quests change.
namespace PixelCrushers.QuestMachine
{
    public class QuestJournal : IdentifiableQuestListContainer, IMessageHandler
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            MessageSystem.AddListener(this, QuestMachineMessages.RefreshUIsMessage, string.Empty);
            MessageSystem.AddListener(this, QuestMachineMessages.QuestStateChangedMessage, string.Empty);
            MessageSystem.AddListener(this, QuestMachineMessages.QuestTrackToggleChangedMessage, string.Empty);
        }

        protected virtual void Start() => QuestMachineConfiguration.instance?.questHUD?.Show(this);

        protected override void OnDisable()
        {
            base.OnDisable();
            MessageSystem.RemoveListener(this);
        }

        public virtual void OnMessage(MessageArgs messageArgs)
        {
            var quest = messageArgs.sender as Quest ?? (messageArgs.sender as QuestNode)?.quest;
            if (messageArgs.message == QuestMachineMessages.RefreshUIsMessage || (quest != null && questList.Contains(quest))) RepaintUIs();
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
