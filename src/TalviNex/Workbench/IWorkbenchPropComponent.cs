using TalviNex.GridBuildingSystem;

namespace TalviNex.Workbench
{
    /// <summary>
    /// A part of a workbench that belongs to a placed prop (its PropObject).
    /// </summary>
    public interface IWorkbenchPropComponent
    {
        PropObject PropObject { get; }
    }
}
