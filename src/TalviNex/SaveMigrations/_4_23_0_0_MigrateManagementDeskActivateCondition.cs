/*
 * For saves in which conversation 114 has run, sets the dialogue variable
 * System.ManufactureState_Desk to 2; other saves are not changed.
 */
namespace TalviNex.SaveMigrations
{
    public class _4_23_0_0_MigrateManagementDeskActivateCondition : MigrationScript
    {
        #region IDs
        private const int DIALOGUE_CONVERSATION_PEOPLE_DIANE_QUEST_FIRSTTALK_ID = 114;
        #endregion
        private const string DIALOGUE_VARIABLE_SYSTEM_MANUFACTURESTATE_DESK_ID = "System.ManufactureState_Desk";



        public override string Version => "4.23.0.0";

        protected override void OnMigrate()
        {
            // The sim status is checked at MIG_ENTRY of conversation 114.
            if (CheckSimStatus(DIALOGUE_CONVERSATION_PEOPLE_DIANE_QUEST_FIRSTTALK_ID, MIG_ENTRY, SIM_STATUS_WAS_RUN))
            {
                SetDialogueVariable(DIALOGUE_VARIABLE_SYSTEM_MANUFACTURESTATE_DESK_ID, 2);
            }
        }
    }
}
