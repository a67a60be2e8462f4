/*
 * Sets unlock flags from quest completion. StartQuestDataMigration runs first, then three separate
 * checks read quest states and set boolean global variables to true, and EndQuestDataMigration
 * runs last. The KYLA_MOVE_COMPLETE quest sets nine variables and the RECOVER_VILLAGE_A quest sets
 * two. The WHOS_COMING_BACK quests set each of four characters' note and friendship flags, but
 * only when that character's active flag is already true. Variables are only ever set to true
 * here, so a flag that is already true stays true and none is cleared.
 */
using TalviNex.SaveMigrations;

namespace TalviNex.SaveMigrations
{
    /// <summary>
    /// Sets note and friendship unlock variables to match quest progress already reached in an
    /// older save.
    /// </summary>
    public class _4_16_3_0_UnlockNPCNoteMigration : MigrationScript
    {
        private const string KYLA_MOVE_COMPLETE = "카일라 이사 완료";
        private const string RECOVER_VILLAGE_A = "마을 복구 A";
        private const string WHOS_COMING_BACK_1 = "돌아올 사람은 누구 1";
        private const string WHOS_COMING_BACK_2 = "돌아올 사람은 누구 2";
        private const string WHOS_COMING_BACK_3 = "돌아올 사람은 누구 3";

        /// <summary>
        /// Each character has three IDs: an active flag that gates the unlock, plus the note flag
        /// and the friendship flag that are set when it is true.
        /// </summary>
        private const int IS_ACTIVE_VINCH_GLOBAL_VARIABLE_ID = 44;
        private const int UNLOCK_VINCH_NOTE_GLOBAL_VARIABLE_ID = 271;
        private const int UNLOCK_VINCH_FRIENDSHIP_GLOBAL_VARIABLE_ID = 2056;

        private const int IS_ACTIVE_ARIN_GLOBAL_VARIABLE_ID = 45;
        private const int UNLOCK_ARIN_NOTE_GLOBAL_VARIABLE_ID = 261;
        private const int UNLOCK_ARIN_FRIENDSHIP_GLOBAL_VARIABLE_ID = 2057;

        private const int IS_ACTIVE_REX_GLOBAL_VARIABLE_ID = 46;
        private const int UNLOCK_REX_NOTE_GLOBAL_VARIABLE_ID = 267;
        private const int UNLOCK_REX_FRIENDSHIP_GLOBAL_VARIABLE_ID = 2058;

        private const int IS_ACTIVE_ALVIN_GLOBAL_VARIABLE_ID = 47;
        private const int UNLOCK_ALVIN_NOTE_GLOBAL_VARIABLE_ID = 259;
        private const int UNLOCK_ALVIN_FRIENDSHIP_GLOBAL_VARIABLE_ID = 2055;

        public override string Version => "4.16.3.0";

        protected override void OnMigrate()
        {
            // This is called before every CheckQuestState below, and EndQuestDataMigration at the
            // end of OnMigrate is its closing pair.
            StartQuestDataMigration();

            // The bare numbers are global variable IDs set when this quest is finished; they are
            // kept as literals alongside the named IDs below.
            if (CheckQuestState(KYLA_MOVE_COMPLETE, PixelCrushers.QuestMachine.QuestState.Successful))
            {
                SetGlobalVariable(258, true);
                SetGlobalVariable(260, true);
                SetGlobalVariable(265, true);
                SetGlobalVariable(269, true);
                SetGlobalVariable(266, true);
                SetGlobalVariable(2050, true);
                SetGlobalVariable(2052, true);
                SetGlobalVariable(2053, true);
                SetGlobalVariable(2054, true);
            }

            // This check is independent of the Kyla check, so a save with only this quest finished
            // gets just variables 268 and 2051.
            if (CheckQuestState(RECOVER_VILLAGE_A, PixelCrushers.QuestMachine.QuestState.Successful))
            {
                SetGlobalVariable(268, true);
                SetGlobalVariable(2051, true);
            }

            // Finishing any one of the three quests is enough; each character is unlocked only if
            // their own active flag is already true, and a missing flag counts as false.
            if (CheckQuestState(WHOS_COMING_BACK_1, PixelCrushers.QuestMachine.QuestState.Successful) ||
                CheckQuestState(WHOS_COMING_BACK_2, PixelCrushers.QuestMachine.QuestState.Successful) ||
                CheckQuestState(WHOS_COMING_BACK_3, PixelCrushers.QuestMachine.QuestState.Successful))
            {
                // For example, if Vinch's flag 44 is true and Arin's flag 45 is false, only 271
                // and 2056 are set, and Arin's 261 and 2057 keep their saved values.
                if (GetGlobalVariable<bool>(IS_ACTIVE_VINCH_GLOBAL_VARIABLE_ID, false))
                {
                    SetGlobalVariable(UNLOCK_VINCH_NOTE_GLOBAL_VARIABLE_ID, true);
                    SetGlobalVariable(UNLOCK_VINCH_FRIENDSHIP_GLOBAL_VARIABLE_ID, true);
                }

                if (GetGlobalVariable<bool>(IS_ACTIVE_ARIN_GLOBAL_VARIABLE_ID, false))
                {
                    SetGlobalVariable(UNLOCK_ARIN_NOTE_GLOBAL_VARIABLE_ID, true);
                    SetGlobalVariable(UNLOCK_ARIN_FRIENDSHIP_GLOBAL_VARIABLE_ID, true);
                }

                if (GetGlobalVariable<bool>(IS_ACTIVE_REX_GLOBAL_VARIABLE_ID, false))
                {
                    SetGlobalVariable(UNLOCK_REX_NOTE_GLOBAL_VARIABLE_ID, true);
                    SetGlobalVariable(UNLOCK_REX_FRIENDSHIP_GLOBAL_VARIABLE_ID, true);
                }

                if (GetGlobalVariable<bool>(IS_ACTIVE_ALVIN_GLOBAL_VARIABLE_ID, false))
                {
                    SetGlobalVariable(UNLOCK_ALVIN_NOTE_GLOBAL_VARIABLE_ID, true);
                    SetGlobalVariable(UNLOCK_ALVIN_FRIENDSHIP_GLOBAL_VARIABLE_ID, true);
                }
            }

            // This is reached on every path, since none of the checks returns early.
            EndQuestDataMigration();
        }
    }
}
