namespace TalviNex
{
    /// <summary>
    /// The kinds of minimap markers, each drawn in its own group.
    /// </summary>
    public enum MarkerCategory
    {
        None,
        Normal,
        Obstacle,
        Quest,
        Gate,
        Npc,
        Player,
    }
}
