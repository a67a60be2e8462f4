// Stand-in for PixelCrushers.DialogueSystem.DialogueSystemController (Dialogue System): the Dialogue Manager component that runs conversations.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public delegate void TransformDelegate(Transform t);

    public class DialogueSystemController : MonoBehaviour
    {
        public DialogueDatabase initialDatabase;
        public AbstractDialogueUI dialogueUIComponent;
        public bool waitForContinue = true;

        public event TransformDelegate conversationStarted;
        public event TransformDelegate conversationEnded;

        Sequencer m_sequencer;
        IDialogueUI m_dialogueUI;

        public ConversationController conversationController { get; private set; }
        public ConversationController ConversationController => conversationController;
        public ConversationModel conversationModel => conversationController?.conversationModel;
        public ConversationState currentConversationState => conversationController?.currentState;
        public bool isConversationActive => conversationController != null && conversationController.isActive;
        public string lastConversationStarted { get; private set; } = string.Empty;
        public int lastConversationID { get; private set; } = -1;
        public Transform currentActor => isConversationActive ? conversationController.actor : null;
        public Transform currentConversant => isConversationActive ? conversationController.conversant : null;

        public IDialogueUI dialogueUI
        {
            get => m_dialogueUI ?? (m_dialogueUI = dialogueUIComponent != null ? dialogueUIComponent : GetComponentInChildren<AbstractDialogueUI>());
            set => m_dialogueUI = value;
        }

        public StandardDialogueUI standardDialogueUI => dialogueUI as StandardDialogueUI;

        public Sequencer sequencer => m_sequencer != null ? m_sequencer : (m_sequencer = gameObject.GetComponent<Sequencer>() ?? gameObject.AddComponent<Sequencer>());

        protected virtual void Awake()
        {
            // A second controller only returns here and stays in the scene, whereas the Dialogue
            // System's controller, when set to allow only one instance, destroys the duplicate's
            // GameObject.
            if (DialogueManager.s_instance != null && DialogueManager.s_instance != this) return;
            DialogueManager.s_instance = this;
            if (initialDatabase != null)
            {
                DialogueManager.databaseManager.defaultDatabase = initialDatabase;
                DialogueManager.databaseManager.Reset(DatabaseResetOptions.KeepAllLoaded);
            }
        }

        protected virtual void OnDestroy()
        {
            if (DialogueManager.s_instance == this) DialogueManager.s_instance = null;
        }

        public void StartConversation(string title, Transform actor = null, Transform conversant = null, int initialDialogueEntryID = -1)
        {
            // This stub always refuses a second conversation; the Dialogue System's controller can
            // instead be set to allow simultaneous conversations or to interrupt the active one.
            if (isConversationActive)
            {
                if (DialogueDebug.logWarnings) Debug.LogWarning($"Dialogue System: Another conversation is already active. Not starting '{title}'.");
                return;
            }
            var model = new ConversationModel(DialogueManager.masterDatabase, title, actor, conversant, false, null, initialDialogueEntryID);
            if (!model.hasValidEntry)
            {
                if (DialogueDebug.logWarnings) Debug.LogWarning($"Dialogue System: Conversation '{title}' not found in database or has no valid entry.");
                return;
            }
            actor = actor != null ? actor : model.actorInfo.transform;
            conversant = conversant != null ? conversant : model.conversantInfo.transform;
            lastConversationStarted = title;
            lastConversationID = model.conversationID;
            var controller = new ConversationController { waitForContinue = waitForContinue };
            controller.ended = OnConversationControllerEnded;
            conversationController = controller;
            controller.Initialize(model, dialogueUI, sequencer, actor, conversant);
            conversationStarted?.Invoke(actor);
            if (controller.isActive) controller.Start();
        }

        void OnConversationControllerEnded(ConversationController controller)
        {
            conversationEnded?.Invoke(controller.actor);
        }

        public void StopConversation() => conversationController?.Close();

        /// <summary>
        /// The ui argument is ignored here, since this stub only ever holds one conversation to
        /// continue.
        /// </summary>
        public void OnConversationContinue(IDialogueUI ui) => conversationController?.OnContinue();

        public void OnConversationContinueAll() => conversationController?.OnContinue();
    }
}
