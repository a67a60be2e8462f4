// Stand-in for PixelCrushers.QuestMachine.QuestSubasset (Quest Machine): base of the actions, conditions and content a quest holds.
using UnityEngine;

namespace PixelCrushers.QuestMachine
{
    public abstract class QuestSubasset : ScriptableObject
    {
        public Quest quest { get; set; }
        public QuestNode questNode { get; set; }

        public virtual void SetRuntimeReferences(Quest quest, QuestNode questNode)
        {
            this.quest = quest;
            this.questNode = questNode;
        }

        public virtual QuestSubasset CloneSubasset() => Instantiate(this);
    }
}
