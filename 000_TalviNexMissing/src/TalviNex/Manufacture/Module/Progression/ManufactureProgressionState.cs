namespace TalviNex.Manufacture.Module.Progression
{
    /// <summary>
    /// Where a machine that makes things over time stands: nothing set, waiting, making, done.
    /// </summary>
    public enum ManufactureProgressionState
    {
        None,
        Idle,
        Working,
        Finished,
    }
}
