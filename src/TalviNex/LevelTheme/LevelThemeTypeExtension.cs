using System;
using System.Linq;

namespace TalviNex.LevelTheme
{
    public static class LevelThemeTypeExtension
    {
        /// <summary>
        /// Every theme, in the order the themes are listed (GreenForest first).
        /// </summary>
        public static readonly LevelThemeType[] VALUES = ((LevelThemeType[])Enum.GetValues(typeof(LevelThemeType)))
            .Where(x => x != LevelThemeType.None && x != LevelThemeType.Unknown && x != LevelThemeType.AllLayers)
            .ToArray();

        /// <summary>
        /// The place of the theme in VALUES; -1 for None and the special values.
        /// </summary>
        public static int ToOrderIndex(this LevelThemeType levelThemeType) => Array.IndexOf(VALUES, levelThemeType);
    }
}
