/*
 * Snapshot of an incubator's spec, state, recipe and progress that is handed to its dialog.
 */
using Opsive.UltimateInventorySystem.Crafting;
using TalviNex.Manufacture.Module.Progression;
using TalviNex.Time;

namespace TalviNex.Manufacture
{
    public class IncubatorStateInfo
    {
        public IncubatorSpec MachineSpec;
        public ManufactureProgressionState State;
        public CraftingRecipe CurrentRecipe;
        public int CurrentRepeatedCount;
        public GameTime? RemainingTime;
        
        /// <summary>
        /// Example: 5 total repeats with 2 done leaves 3.
        /// </summary>
        public int RemainingRepeatCount => MachineSpec.TotalRepeatCount - CurrentRepeatedCount;
    }
}
