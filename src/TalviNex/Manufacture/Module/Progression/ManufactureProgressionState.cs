namespace TalviNex.Manufacture.Module.Progression
{
    /// <summary>
    /// Where a machine that makes things over time stands: waiting, making, done.
    /// </summary>
    public enum ManufactureProgressionState
    {
        Idle,
        Working,
        Finished,
    }
}
