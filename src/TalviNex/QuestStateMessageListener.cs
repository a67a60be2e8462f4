/*
 * Forwards Quest Machine "Quest State Changed" messages to inspector-set UnityEvents while the
 * component is enabled. A message with no first value is treated as a whole-quest change and
 * raises the active or success event with its sender quest. Otherwise it is a node change, and a
 * node turning active raises the parameterless event.
 */
using PixelCrushers;
using PixelCrushers.QuestMachine;
using UnityEngine.Events;
using UnityEngine;

namespace TalviNex
{
    public class QuestStateMessageListener : MonoBehaviour, IMessageHandler
    {
        [SerializeField]
        private UnityEvent<PixelCrushers.QuestMachine.Quest> _onQuestStateActive = new();
        [SerializeField]
        private UnityEvent<PixelCrushers.QuestMachine.Quest> _onQuestStateSuccess = new();
        [SerializeField]
        private UnityEvent _onQuestNodeStateActive = new();

        public void OnMessage(MessageArgs messageArgs)
        {
            // 퀘스트
            if (messageArgs.firstValue is null)
            {
                if (messageArgs.sender is not PixelCrushers.QuestMachine.Quest quest)
                {
                    return;
                }

                // values[1] must hold a QuestState here; states other than Active and Successful
                // raise nothing.
                var questState = (QuestState)messageArgs.values[1];
                if (questState == QuestState.Active)
                {
                    _onQuestStateActive.Invoke(quest);
                }
                else if (questState == QuestState.Successful)
                {
                    _onQuestStateSuccess.Invoke(quest);
                }
            }
            // 퀘스트 노드
            else
            {
                // A null values[0] gives a null name, which is not "Success", so the node event
                // still fires.
                var name = ((StringField)messageArgs.values[0])?.value;
                var questNodeState = (QuestNodeState)messageArgs.values[1];
                if (questNodeState == QuestNodeState.Active)
                {
                    if (name != "Success")
                    {
                        _onQuestNodeStateActive.Invoke();
                    }
                }
            }
        }

        private void OnEnable()
        {
            MessageSystem.AddListener(this, "Quest State Changed", string.Empty);
        }

        private void OnDisable()
        {
            // Removing the listener stops a disabled component from receiving messages.
            MessageSystem.RemoveListener(this);
        }
    }
}
