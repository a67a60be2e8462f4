/*
 * Pairs a quest node with its zero-based position in the list.
 */
using PixelCrushers.QuestMachine;

namespace TalviNex.UI.Quest.ViewModels
{
    public class
        QuestNodeListContainerItemModel
    {
        public QuestNode QuestNode;
        public int Index;
    }
}
