/*
 * Once Diane quest conversation 114 has run for the save, makes sure global int 394 holds at least
 * 1; saves where that conversation has not run are left unchanged.
 */
namespace TalviNex.SaveMigrations
{
    public class _4_20_0_0_UnlockBroomstickSlot : MigrationScript
    {
        private static class Conversations
        {
            public static class Diane
            {
                public static class Quest
                {
                    public const int FIRST_TALK = 114;
                }
            }
        }
        private static class GlobalVariables
        {
            public static class Int
            {
                public const int EQUIPMENT_SLOT_COUNT = 394;
            }
        }

        public override string Version => "4.20.0.0";

        protected override void OnMigrate()
        {
            if (!CheckSimStatus(Conversations.Diane.Quest.FIRST_TALK, MIG_ENTRY, SIM_STATUS_WAS_RUN))
                return;


            var slotCount = GetGlobalVariable<int>(GlobalVariables.Int.EQUIPMENT_SLOT_COUNT);
            // Only values below 1 are raised, so 0 or a negative count becomes 1, while a count of
            // 1 or more, e.g. 3, is kept as it is.
            if (slotCount < 1) SetGlobalVariable(GlobalVariables.Int.EQUIPMENT_SLOT_COUNT, 1);
        }
    }
}
