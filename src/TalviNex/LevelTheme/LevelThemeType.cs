using System;

namespace TalviNex.LevelTheme
{
    /// <summary>
    /// The themes of the world's levels, as flags so a choice can take several. Unknown and
    /// AllLayers are special values for checks, never a theme of their own.
    /// </summary>
    [Flags]
    public enum LevelThemeType
    {
        None = 0,
        GreenForest = 1 << 0,
        RainbowForest = 1 << 1,
        StarSeaCave = 1 << 2,
        WitchJellyLake = 1 << 3,
        RuinsAndSatellite = 1 << 4,
        SeedPresent = 1 << 5,
        Station = 1 << 6,
        Room = 1 << 7,
        Halloween = 1 << 8,
        Christmas = 1 << 9,
        Common = 1 << 10,
        Unknown = 1 << 29,
        AllLayers = (1 << 11) - 1,
    }
}
