namespace TalviNex.Core.MiniMap
{
    /// <summary>
    /// Something the minimap draws a marker for.
    /// </summary>
    public interface IMarkable
    {
        bool IsActivated { get; }
        MarkerIconData IconData { get; }
        MarkerCategory Category { get; }
    }
}
