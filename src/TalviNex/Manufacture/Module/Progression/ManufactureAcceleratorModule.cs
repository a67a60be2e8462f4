using TalviNex.Core.ContentDatabase.Workbench;

namespace TalviNex.Manufacture.Module.Progression
{
    // A way for the player to speed up a working machine (e.g. button mashing); its stats come
    // from the workbench table's accelerator entry.
    public abstract class ManufactureAcceleratorModule : ManufactureMachineModule
    {
        public abstract void ApplyStatsData(WorkbenchAcceleratorStatsData statsData);

        public abstract void StartControl();
    }
}
