// Stand-in for PixelCrushers.DialogueSystem.DialogueSystemTrigger (Dialogue System): on its trigger event, checks its condition, runs Lua and starts a conversation.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public class DialogueSystemTrigger : MonoBehaviour
    {
        public DialogueSystemTriggerEvent trigger = DialogueSystemTriggerEvent.OnUse;
        public Condition condition = new Condition();
        public bool once;
        [TextArea] public string luaCode = string.Empty;
        public string conversation = string.Empty;
        public Transform conversationActor;
        public Transform conversationConversant;
        public int startConversationEntryID = -1;
        public bool exclusive;

        protected virtual void Start()
        {
            if (trigger == DialogueSystemTriggerEvent.OnStart) TryStart(null);
        }

        public virtual void OnEnable()
        {
            if (trigger == DialogueSystemTriggerEvent.OnEnable) TryStart(null);
        }

        public virtual void OnDisable()
        {
            if (trigger == DialogueSystemTriggerEvent.OnDisable) TryStart(null);
        }

        public virtual void OnUse() => OnUse(null);

        public virtual void OnUse(Transform actor)
        {
            if (enabled && trigger == DialogueSystemTriggerEvent.OnUse) TryStart(actor);
        }

        public virtual void TryStart(Transform actor) => TryStart(actor, actor);

        public virtual void TryStart(Transform actor, Transform interactor)
        {
            if (!condition.IsTrue(interactor)) return;
            DoActions(actor);
            if (once) Destroy(this);
        }

        /// <summary>
        /// Only Lua code and a conversation are run here, whereas the Dialogue System's trigger can
        /// also set quest states, show alerts, play sequences and barks, send messages and set
        /// objects active.
        /// </summary>
        protected virtual void DoActions(Transform actor)
        {
            if (!string.IsNullOrEmpty(luaCode)) Lua.Run(luaCode, DialogueDebug.logInfo);
            if (string.IsNullOrEmpty(conversation)) return;
            if (exclusive && DialogueManager.isConversationActive) return;
            var conversant = conversationConversant != null ? conversationConversant : transform;
            DialogueManager.StartConversation(conversation, conversationActor != null ? conversationActor : actor, conversant, startConversationEntryID);
        }
    }
}
