// Stand-in for PixelCrushers.QuestMachine.Quest (Quest Machine): a quest asset or instance with its state, nodes, state info and offer conditions.
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.QuestMachine
{
    public class Quest : ScriptableObject
    {
        public StringField id = new StringField();
        public StringField title = new StringField();
        public StringField group = new StringField();
        public StringField questGiverID = new StringField();
        public bool showInTrackHUD = true;
        public bool isProcedurallyGenerated;
        public Quest originalAsset;
        public QuestConditionSet offerConditionSet = new QuestConditionSet();
        public List<QuestStateInfo> stateInfoList = QuestStateInfo.CreateList(6);
        public List<QuestNode> nodeList = new List<QuestNode>();

        [SerializeField] QuestState m_state = QuestState.WaitingToStart;

        public bool isInstance => originalAsset != null;
        public bool hasOfferConditions => offerConditionSet != null && offerConditionSet.hasConditions;
        public QuestNode startNode => nodeList.Count > 0 ? nodeList[0] : null;

        public QuestState GetState() => m_state;

        public QuestStateInfo GetStateInfo(QuestState state)
        {
            while (stateInfoList.Count <= (int)state) stateInfoList.Add(new QuestStateInfo());
            return stateInfoList[(int)state];
        }

        public QuestNode GetNode(string nodeID) => string.IsNullOrEmpty(nodeID) ? null : nodeList.Find(n => n.id.value == nodeID);
        public QuestNode GetNode(StringField nodeID) => GetNode(StringField.GetStringValue(nodeID));

        public void SetStateRaw(QuestState state) => m_state = state;

        public void SetState(QuestState newState, bool informListeners = true)
        {
            m_state = newState;
            if (newState != QuestState.Active)
                foreach (var node in nodeList) node.conditionSet.StopChecking();
            GetStateInfo(newState).ExecuteActions();
            if (informListeners) QuestMachineMessages.QuestStateChanged(this, id, newState);
            if (m_state != newState || newState != QuestState.Active) return;
            var start = startNode;
            if (start != null && start.GetState() == QuestNodeState.Inactive) start.SetState(QuestNodeState.Active, informListeners);
            else
                foreach (var node in nodeList)
                    if (node.GetState() == QuestNodeState.Active && node.nodeType == QuestNodeType.Condition)
                        node.conditionSet.StartChecking(() => node.SetState(QuestNodeState.True, informListeners));
        }

        public void SetRuntimeReferences()
        {
            foreach (var node in nodeList) node.SetRuntimeReferences(this);
            foreach (var info in stateInfoList) info.SetRuntimeReferences(this, null);
            offerConditionSet?.SetRuntimeReferences(this, null);
        }

        // A runtime copy whose nodes, state info and sub-assets are its own.
        public Quest Clone()
        {
            var copy = Instantiate(this);
            copy.name = name;
            copy.id = new StringField(id);
            copy.title = new StringField(title);
            copy.group = new StringField(group);
            copy.questGiverID = new StringField(questGiverID);
            copy.m_state = m_state;
            copy.showInTrackHUD = showInTrackHUD;
            copy.originalAsset = isInstance ? originalAsset : this;
            copy.offerConditionSet = offerConditionSet?.Clone() ?? new QuestConditionSet();
            copy.stateInfoList = stateInfoList.ConvertAll(x => x.Clone());
            copy.nodeList = nodeList.ConvertAll(x => x.Clone());
            copy.SetRuntimeReferences();
            return copy;
        }
    }
}
