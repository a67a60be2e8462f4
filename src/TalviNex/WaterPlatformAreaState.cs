/*
 * Enumerates the states a water platform area can be in.
 */
namespace TalviNex
{
    public enum WaterPlatformAreaState
    {
        None,
        Roaming,
        Idle,
        Occupy,
        Sinking,
        Rising,
        Sank,
        Pushed
    }
}
