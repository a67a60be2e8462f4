// Stand-in for PixelCrushers.DialogueSystem.DialogueManager (Dialogue System): static access to the Dialogue Manager, its database and conversations.
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public static class DialogueManager
    {
        internal static DialogueSystemController s_instance;
        static DatabaseManager s_databaseManager;

        public static DialogueSystemController instance
        {
            get
            {
                if (s_instance == null) s_instance = Object.FindObjectOfType<DialogueSystemController>();
                return s_instance;
            }
        }

        public static DialogueSystemController Instance => instance;
        public static bool hasInstance => s_instance != null;

        public static DatabaseManager databaseManager => s_databaseManager ??= new DatabaseManager();
        public static DatabaseManager DatabaseManager => databaseManager;
        public static DialogueDatabase masterDatabase => databaseManager.masterDatabase;
        public static DialogueDatabase MasterDatabase => masterDatabase;

        public static bool isConversationActive => instance != null && instance.isConversationActive;
        public static string lastConversationStarted => instance != null ? instance.lastConversationStarted : string.Empty;
        public static Transform currentConversant => instance?.currentConversant;
        public static ConversationState currentConversationState => instance?.currentConversationState;
        public static ConversationState CurrentConversationState => currentConversationState;
        public static ConversationModel conversationModel => instance?.conversationModel;
        public static ConversationModel ConversationModel => conversationModel;
        public static ConversationController conversationController => instance?.conversationController;
        public static ConversationController ConversationController => conversationController;
        public static IDialogueUI dialogueUI => instance?.dialogueUI;
        public static IDialogueUI DialogueUI => dialogueUI;
        public static StandardDialogueUI standardDialogueUI => instance?.standardDialogueUI;
        public static bool isPaused { get; private set; }

        public static void AddDatabase(DialogueDatabase database) => databaseManager.Add(database);
        public static void ResetDatabase(DatabaseResetOptions databaseResetOptions = DatabaseResetOptions.RevertToDefault) => databaseManager.Reset(databaseResetOptions);

        public static void StartConversation(string title, Transform actor = null, Transform conversant = null, int initialDialogueEntryID = -1)
        {
            if (instance == null)
            {
                Debug.LogError($"Dialogue System: No Dialogue Manager to start conversation '{title}'.");
                return;
            }
            instance.StartConversation(title, actor, conversant, initialDialogueEntryID);
        }

        public static void SetLanguage(string language)
        {
            Field.language = language ?? string.Empty;
            TextTable.currentLanguage = language ?? string.Empty;
        }

        /// <summary>
        /// In this stub, Pause and Unpause only set isPaused. In the Dialogue System they also
        /// pause and resume dialogue time.
        /// </summary>
        public static void Pause() => isPaused = true;
        public static void Unpause() => isPaused = false;
    }
}
