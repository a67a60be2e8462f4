/*
 * Copies three manufacture-upgrade states from dialogue variables into numbered global variables.
 * OnMigrate reads all three values first, then writes each one only when it holds a boxed int. A
 * missing value, or one of another type, leaves the matching global variable untouched.
 */
using System;

namespace TalviNex.SaveMigrations
{
    public class RemoveDialogueUpgradable : MigrationScript
    {
        private const string JUICER_DIALOGUE_VARIABLE_ID = "System.ManufactureUpgradeState_Extractor";
        private const string ROASTER_DIALOGUE_VARIABLE_ID = "System.ManufactureUpgradeState_Roaster";
        private const string MAKING_POT_DIALOGUE_VARIABLE_ID = "System.ManufactureUpgradeState_WtichPot";
        /// <summary>
        /// Each global ID pairs with the dialogue-variable constant of the same prefix above.
        /// </summary>
        private const int JUICER_GLOBAL_VARIABLE_ID = 77;
        private const int ROASTER_GLOBAL_VARIABLE_ID = 78;
        private const int MAKING_POT_GLOBAL_VARIABLE_ID = 79;
        
        
    
        public override string Version => "3.1.3.0";

        protected override void OnMigrate()
        {
            object juicerValue = GetDialogueVariable(JUICER_DIALOGUE_VARIABLE_ID);
            object roasterValue = GetDialogueVariable(ROASTER_DIALOGUE_VARIABLE_ID);
            object makingPotValue = GetDialogueVariable(MAKING_POT_DIALOGUE_VARIABLE_ID);
            
            // The pattern match checks the type and unboxes in one step, so a value stored as long
            // or float would not match int and would be skipped.
            if (juicerValue is int juicerIntValue)
            {
                SetGlobalVariable(JUICER_GLOBAL_VARIABLE_ID, juicerIntValue);
            }
            
            
            if (roasterValue is int roasterIntValue)
            {
                SetGlobalVariable(ROASTER_GLOBAL_VARIABLE_ID, roasterIntValue);
            }
            
            
            if (makingPotValue is int makingPotIntValue)
            {
                SetGlobalVariable(MAKING_POT_GLOBAL_VARIABLE_ID, makingPotIntValue);
            }
        }
    }
}
