/*
 * Starts a Dialogue System conversation by title and optional entry, then ends at once or waits
 * for the conversation-ended event. OnStop removes the event handler that OnExecute adds.
 */
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using PixelCrushers.DialogueSystem;

namespace TalviNex.NodeCanvas {
    [Category("✫ TalviNex/Dialogue")]
    [Description("대화를 시작합니다. 대화가 종료될 경우 On Finish 이벤트가 발생합니다.")]
    [System.Obsolete("StartConversationWithTag를 대신 사용하세요.")]
    public class StartConversation : ActionTask {
        [ConversationSelector]
        public string Title = string.Empty;
        /// <summary>
        /// Negative values leave the entry out of the info text and are still passed to
        /// StartConversation as given.
        /// </summary>
        public int ConversationEntryID = -1;
        public BBParameter<bool> WaitUntilFinish = true;

        protected override string info {
            get {
                // An empty Title shows the text for an unselected conversation.
                return (!string.IsNullOrEmpty(Title)) ? "대화 실행: " + Title + ((ConversationEntryID >= 0) ? string.Format(" / {0}", ConversationEntryID) : "") : "시작할 대화 선택 안됨";
            }
        }

        protected override void OnExecute() {
            DialogueManager.StartConversation(Title, null, null, ConversationEntryID);
            if (WaitUntilFinish.value) {
                // ConversationEnd ends the action when the event fires.
                DialogueManager.Instance.conversationEnded += ConversationEnd;
            } else {
                EndAction();
            }
        }

        /// <summary>
        /// OnStop runs after EndAction and on interruption, so the handler is removed in both
        /// cases. The null check skips this when the manager is already gone.
        /// </summary>
        protected override void OnStop()
         {
            if (WaitUntilFinish.value && DialogueManager.instance != null) {
                DialogueManager.Instance.conversationEnded -= ConversationEnd;
            }
        }

        private void ConversationEnd(Transform actor)
         {
            EndAction();
        }
    }
}
