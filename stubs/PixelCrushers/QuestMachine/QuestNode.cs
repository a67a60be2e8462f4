// Stand-in for PixelCrushers.QuestMachine.QuestNode (Quest Machine): one step of a quest; becomes true by its type or conditions and then activates its children.
using System;
using System.Collections.Generic;

namespace PixelCrushers.QuestMachine
{
    [Serializable]
    public class QuestNode
    {
        public StringField id = new StringField();
        public StringField internalName = new StringField();
        public QuestNodeType nodeType = QuestNodeType.Condition;
        public bool isOptional;
        public List<int> childIndexList = new List<int>();
        public QuestConditionSet conditionSet = new QuestConditionSet();
        public List<QuestStateInfo> stateInfoList = QuestStateInfo.CreateList(3);

        QuestNodeState m_state = QuestNodeState.Inactive;

        public Quest quest { get; private set; }
        public List<QuestNode> childList { get; } = new List<QuestNode>();

        public QuestNode() { }
        public QuestNode(StringField id, StringField internalName, QuestNodeType nodeType, bool isOptional = false)
        {
            this.id = id;
            this.internalName = internalName;
            this.nodeType = nodeType;
            this.isOptional = isOptional;
        }

        public QuestNodeState GetState() => m_state;

        public QuestStateInfo GetStateInfo(QuestNodeState state)
        {
            while (stateInfoList.Count <= (int)state) stateInfoList.Add(new QuestStateInfo());
            return stateInfoList[(int)state];
        }

        public List<QuestContent> GetContentList(QuestContentCategory category) => GetStateInfo(m_state).GetContentList(category);

        public void SetStateRaw(QuestNodeState state) => m_state = state;

        public void SetState(QuestNodeState newState, bool informListeners = true)
        {
            m_state = newState;
            if (newState != QuestNodeState.Active) conditionSet.StopChecking();
            GetStateInfo(newState).ExecuteActions();
            if (informListeners) QuestMachineMessages.QuestNodeStateChanged(this, quest?.id, id, newState);
            if (m_state != newState) return;
            switch (newState)
            {
                case QuestNodeState.Active:
                    switch (nodeType)
                    {
                        case QuestNodeType.Start:
                        case QuestNodeType.Passthrough:
                            SetState(QuestNodeState.True, informListeners);
                            break;
                        case QuestNodeType.Success:
                            SetState(QuestNodeState.True, informListeners);
                            quest?.SetState(QuestState.Successful, informListeners);
                            break;
                        case QuestNodeType.Failure:
                            SetState(QuestNodeState.True, informListeners);
                            quest?.SetState(QuestState.Failed, informListeners);
                            break;
                        default:
                            conditionSet.StartChecking(() => SetState(QuestNodeState.True, informListeners));
                            break;
                    }
                    break;
                case QuestNodeState.True:
                    if (quest != null && quest.GetState() != QuestState.Active && nodeType != QuestNodeType.Start) break;
                    foreach (var child in childList)
                        if (child.GetState() == QuestNodeState.Inactive) child.SetState(QuestNodeState.Active, informListeners);
                    break;
            }
        }

        public void SetRuntimeReferences(Quest quest)
        {
            this.quest = quest;
            childList.Clear();
            foreach (var i in childIndexList)
                if (quest != null && i >= 0 && i < quest.nodeList.Count) childList.Add(quest.nodeList[i]);
            conditionSet.SetRuntimeReferences(quest, this);
            foreach (var info in stateInfoList) info.SetRuntimeReferences(quest, this);
        }

        public QuestNode Clone()
        {
            var copy = new QuestNode(new StringField(id), new StringField(internalName), nodeType, isOptional)
            {
                childIndexList = new List<int>(childIndexList),
                conditionSet = conditionSet.Clone(),
                stateInfoList = stateInfoList.ConvertAll(x => x.Clone()),
                m_state = m_state
            };
            return copy;
        }
    }
}
