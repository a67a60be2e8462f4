/*
 * Tracks per-quest reading state: a "new or updated" flag and the IDs of quest nodes already
 * marked as read. HasUnreadNodes and ClearFlags both first resolve the running quest instance,
 * then look only at nodes whose state is True. ClearFlags records those node IDs, so
 * HasUnreadNodes stays false until another node turns True. The class is serializable so that
 * whole instances can be stored by the saver and restored through the manager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.QuestMachine;
using UnityEngine;

namespace TalviNex.Quest
{
    [System.Serializable]
    public class QuestMetaData
    {
        [System.FlagsAttribute]
        private enum Flag
        {
            /// <summary>
            /// Only one bit is defined, and the IsNewUpdated setter sets or clears it with bitwise
            /// OR and AND-NOT.
            /// </summary>
            IsNewUpdated = 1,
        }
        
        [SerializeField]
        private string _id;
        public string ID => _id;
        [SerializeField]
        private Flag _flag = new Flag();

        public bool IsNewUpdated
        {
            get => _flag.HasFlag(Flag.IsNewUpdated);
            private set
            {
                if (value)
                {
                    _flag |= Flag.IsNewUpdated;
                }
                else
                {
                    _flag &= ~Flag.IsNewUpdated;
                }
            }
        }
        [SerializeField]
        private List<string> _readNodeList = new List<string>();

        /// <summary>
        /// New entries start flagged as new. A quest first reached through the manager therefore
        /// reports IsNewUpdated until ClearFlags runs.
        /// </summary>
        internal QuestMetaData(string id)
        {
            _id = id;
            IsNewUpdated = true;
        }

        public bool HasUnreadNodes(PixelCrushers.QuestMachine.Quest quest)
        {
            if (!TryGetQuestInstance(quest, out var questInstance))
                return false;
            
            // Returns true when at least one True-state node has an ID missing from the read list.
            // If no instance can be resolved, it returns false.
            return GetReadableNodes(questInstance).Any(node => !IsReadNode(node.id.value));
        }

        public void ClearFlags(PixelCrushers.QuestMachine.Quest quest)
        {
            if (!TryGetQuestInstance(quest, out var questInstance))
                return;

            // The flag is cleared only after an instance is found. A quest that has no running
            // instance keeps its flag.
            IsNewUpdated = false;
            foreach (var readableNode in GetReadableNodes(questInstance))
            {
                MarkAsReadNode(readableNode.id.value);
            }
        }

        private bool TryGetQuestInstance(PixelCrushers.QuestMachine.Quest quest, out PixelCrushers.QuestMachine.Quest questInstance)
        {
            if (!quest)
            {
                questInstance = null;
                return false;
            }
            
            // A quest that is not an instance is looked up by its ID in QuestMachine. The return
            // then uses Unity's object-to-bool conversion, which is false when no instance is
            // found.
            questInstance = quest.isInstance ? quest : QuestMachine.GetQuestInstance(quest.id.value);
            return questInstance;
        }
        
        private void MarkAsReadNode(string nodeID)
        {
            // This check keeps each node ID in the list only once, even when ClearFlags runs
            // again.
            if (IsReadNode(nodeID))
                return;
            
            _readNodeList.Add(nodeID);
        }

        private bool IsReadNode(string nodeID) => _readNodeList.Contains(nodeID);

        private IEnumerable<QuestNode> GetReadableNodes(PixelCrushers.QuestMachine.Quest questInstance)
        {
            foreach (var node in questInstance.nodeList)
            {
                // Nodes are yielded lazily, and only those in the True state count as readable.
                if (node.GetState() != QuestNodeState.True)
                    continue;
                
                yield return node;
            }
        }
    }
}
