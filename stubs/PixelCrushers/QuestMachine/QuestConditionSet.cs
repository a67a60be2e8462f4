// Stand-in for PixelCrushers.QuestMachine.QuestConditionSet (Quest Machine): conditions counted All, Any or AtLeast.
using System;
using System.Collections.Generic;

namespace PixelCrushers.QuestMachine
{
    [Serializable]
    public class QuestConditionSet
    {
        public List<QuestCondition> conditionList = new List<QuestCondition>();
        public ConditionCountMode conditionCountMode = ConditionCountMode.All;
        public int minConditionCount = 1;

        Action m_trueAction;
        int m_trueCount;

        public bool hasConditions => conditionList != null && conditionList.Count > 0;
        public bool areConditionsMet { get; private set; }

        int requiredCount => conditionCountMode == ConditionCountMode.All ? conditionList.Count
            : conditionCountMode == ConditionCountMode.Any ? 1 : minConditionCount;

        public void StartChecking(Action trueAction)
        {
            m_trueAction = trueAction;
            m_trueCount = 0;
            areConditionsMet = false;
            if (!hasConditions)
            {
                SetTrue();
                return;
            }
            foreach (var condition in conditionList.ToArray())
            {
                if (m_trueAction == null) break;
                condition?.StartChecking(OnConditionTrue);
            }
        }

        void OnConditionTrue()
        {
            if (m_trueAction == null) return;
            if (++m_trueCount >= requiredCount) SetTrue();
        }

        void SetTrue()
        {
            var action = m_trueAction;
            StopChecking();
            areConditionsMet = true;
            action?.Invoke();
        }

        public void StopChecking()
        {
            m_trueAction = null;
            if (conditionList != null) foreach (var c in conditionList) c?.StopChecking();
        }

        public void SetRuntimeReferences(Quest quest, QuestNode node)
        {
            if (conditionList != null) foreach (var c in conditionList) c?.SetRuntimeReferences(quest, node);
        }

        public QuestConditionSet Clone()
        {
            var copy = new QuestConditionSet { conditionCountMode = conditionCountMode, minConditionCount = minConditionCount };
            if (conditionList != null) foreach (var c in conditionList) copy.conditionList.Add(c != null ? (QuestCondition)c.CloneSubasset() : null);
            return copy;
        }
    }
}
