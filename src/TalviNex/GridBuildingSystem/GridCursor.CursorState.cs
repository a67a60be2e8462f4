/*
 * Enumerates six cursor states, with Child variants of Over and Holding.
 */
namespace TalviNex.GridBuildingSystem
{
    public enum CursorState
    {
        Normal,
        Over,
        OverChild,
        Holding,
        HoldingChild,
        Block,
    }
}
