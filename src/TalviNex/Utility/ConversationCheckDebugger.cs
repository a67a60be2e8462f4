/*
 * Inspector button component that runs the conversation start-condition check for a chosen
 * conversation title. The result is only seen through the checker's log messages.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Utility
{
    public class ConversationCheckDebugger : MonoBehaviour
    {
        [SerializeField]
        [NodeCanvas.ConversationSelector]
        private string _conversationTitle;

        [Button]
        void CheckActivateConversation()
        {
            // The returned bool is discarded; the checker logs the outcome.
            ConversationConditionChecker.CheckAnySuccessQuestConversationCondition(_conversationTitle);
        }
    }
}
