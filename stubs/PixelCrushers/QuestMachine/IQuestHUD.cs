// Stand-in for PixelCrushers.QuestMachine.IQuestHUD (Quest Machine): the quest HUD a journal repaints.
namespace PixelCrushers.QuestMachine
{
    public interface IQuestHUD
    {
        void Show(QuestListContainer questListContainer);
        void Hide();
        void Toggle(QuestListContainer questListContainer);
        void Repaint(QuestListContainer questListContainer);
        bool IsGroupExpanded(string groupName);
        void ToggleGroup(string groupName);
    }
}
