/*
 * Writes ConversationTag into a string variable on the agent FSM's blackboard, starts a
 * conversation by title and entry, and optionally waits for it to end. The tag is cleared to an
 * empty string when the conversation ends and when OnStop runs with waiting enabled, and the event
 * handler is removed at that point.
 */
using UnityEngine;
using NodeCanvas.Framework;
using NodeCanvas.StateMachines;
using ParadoxNotion;
using ParadoxNotion.Design;
using PixelCrushers.DialogueSystem;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Dialogue")]
    [Description("대화를 실행시키며, 이때 태크 정보를 전달합니다. 대화가 끝날 때까지 기다리게 할 수 있습니다.")]
    public class StartConversationWithTag : ActionTask {
        [ConversationSelector]
        public BBParameter<string> ConversationTitle = string.Empty;
        public BBParameter<int> ConversationEntryID = -1;
        public BBParameter<string> ConversationTag = string.Empty;
        public BBParameter<bool> WaitUntilFinish = true;

        protected override string info {
            get {
                string message = (!string.IsNullOrEmpty(ConversationTitle.value))
                    ? "대화 실행: "
                      + ConversationTitle.ShowMostUsefulBBParameterInfo()
                      + ((ConversationEntryID.value >= 0) ? " / " + ConversationEntryID.ShowMostUsefulBBParameterInfo() : "")
                      + "\n 입력된 태그: "
                      + ((!string.IsNullOrEmpty(ConversationTag.value)) ? ConversationTag.ShowMostUsefulBBParameterInfo() : "태그 없음")
                    : "시작할 대화 선택 안됨";
                return message;
            }
        }

        protected override void OnExecute() {
            // The tag is written before the conversation starts.
            SetConversationTagVariable(ConversationTag.value);
            DialogueManager.StartConversation(ConversationTitle.value, null, null, ConversationEntryID.value);
            // Waiting also needs a non-empty title. With no title the action ends at once instead
            // of subscribing.
            if (WaitUntilFinish.value && (string.IsNullOrEmpty(ConversationTitle.value) == false)) {
                DialogueManager.Instance.conversationEnded += ConversationEnd;
            } else {
                EndAction();
            }
        }

        protected override void OnStop() {
            if (WaitUntilFinish.value && DialogueManager.instance != null) {
                // The tag is cleared only when waiting was enabled, so without waiting it stays on
                // the blackboard after the action ends.
                SetConversationTagVariable(string.Empty);

                DialogueManager.Instance.conversationEnded -= ConversationEnd;
            }
        }

        /// <summary>
        /// Requires an FSMOwner on the agent. Creates the string variable on its blackboard the
        /// first time, then overwrites its value on later calls.
        /// </summary>
        private void SetConversationTagVariable(string value) {
            var fsmOwner = agent.GetComponent<FSMOwner>();
            if (!fsmOwner.TryGetVariable("_currentConversationTag", out global::NodeCanvas.Framework.Variable variable)) {
                variable = fsmOwner.blackboard.AddVariable("_currentConversationTag", typeof(string));
            }
            variable.value = value;
        }

        /// <summary>
        /// Clears the tag before ending, so tasks that run after this one see an empty value.
        /// </summary>
        private void ConversationEnd(Transform actor) {
            SetConversationTagVariable(string.Empty);
            
            EndAction();
        }
    }
}
