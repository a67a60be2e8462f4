namespace TalviNex.Workbench
{
    // Marks a component of a workbench prop (one whose stats come from the workbench tables).
    public interface IWorkbenchPropComponent
    {
    }
}
