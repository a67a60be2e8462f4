/*
 * Holds the string event names for starting brewing and two idle plays.
 */
namespace TalviNex
{
    public static class BrewingEvents
    {
        public const string Start = "Start_Brewing";
        public const string PlayIdleA = "PlayIdleA_Brewing";
        public const string PlayIdleB = "PlayIdleB_Brewing";
    }
}
