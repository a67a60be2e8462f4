/*
 * Resets the basic "about you" conversation of nine characters. OnMigrate calls the inherited
 * ChangeAllDialogueEntriesSimStatusInConversation once for each conversation ID, setting every
 * entry to SimStatus.Untouched.
 */
using TalviNex.SaveMigrations;

namespace TalviNex.SaveMigrations
{
    /// <summary>
    /// Marks every dialogue entry in each character's basic "about you" conversation as unwatched,
    /// so these conversations play again after the upgrade.
    /// </summary>
    public class _4_16_3_0_InitializeConversationAboutYou : MigrationScript
    {
        /// <summary>
        /// These values are conversation IDs in the dialogue database; changing one resets a
        /// different conversation.
        /// </summary>
        private const int CONVERSATION_ALVIN_BASIC_ABOUTYOU_ID = 1531;
        private const int CONVERSATION_ARDEN_BASIC_ABOUTYOU_ID = 36;
        private const int CONVERSATION_ARIN_BASIC_ABOUTYOU_ID = 1515;
        private const int CONVERSATION_ENITE_BASIC_ABOUTYOU_ID = 17;
        private const int CONVERSATION_KYLA_BASIC_ABOUTYOU_ID = 121;
        private const int CONVERSATION_REX_BASIC_ABOUTYOU_ID = 1523;
        private const int CONVERSATION_ROY_BASIC_ABOUTYOU_ID = 196;
        private const int CONVERSATION_RUBRUM_BASIC_ABOUTYOU_ID = 8;
        private const int CONVERSATION_VINCH_BASIC_ABOUTYOU_ID = 1507;

        public override string Version => "4.16.3.0";

        protected override void OnMigrate()
        {
            // These calls change only dialogue entry status, so they are not wrapped in the
            // StartQuestDataMigration and EndQuestDataMigration pair that the quest-reading
            // migrations use.
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_ALVIN_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_ARDEN_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_ARIN_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_ENITE_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_KYLA_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_REX_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_ROY_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_RUBRUM_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
            ChangeAllDialogueEntriesSimStatusInConversation(CONVERSATION_VINCH_BASIC_ABOUTYOU_ID, SimStatus.Untouched);
        }
    }
}
