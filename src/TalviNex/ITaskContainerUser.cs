namespace TalviNex
{
    /// <summary>
    /// Owns a TaskContainer (the tasks' _parent).
    /// </summary>
    public interface ITaskContainerUser<T> where T : Task
    {
        TaskContainer<T> Container { get; }
    }
}
