using System;
using System.Globalization;

namespace TalviNex
{
    /// <summary>
    /// Where the player is, as the system's region settings tell.
    /// </summary>
    public static class LocationChecker
    {
        public static bool IsUserInChina()
        {
            try
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName == "CN";
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
