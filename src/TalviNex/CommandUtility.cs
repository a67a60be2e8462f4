/*
 * Reads and writes whether a level theme is unlocked, keeping it as a bool in a global variable
 * chosen by the theme.
 */
using TalviNex.LevelTheme;

namespace TalviNex
{
	public static class CommandUtility
	{
		public static class Theme
		{
			private const int GREEN_FOREST = 701;
			private const int RAINBOW_FOREST = 702;
			private const int STARSEA_CAVE = 703;

			/// <summary>
			/// Themes without a mapping are ignored and nothing is written.
			/// </summary>
			public static void SetUnlock(LevelThemeType levelThemeType, bool isUnlock)
			{
				int variable = ThemeToGlobalVariable(levelThemeType);
				if (variable != -1)
				{
					GlobalVariable.Set(variable, isUnlock);
				}
			}

			/// <summary>
			/// An unmapped theme returns false without reading any global variable, because the
			/// &amp;&amp; short-circuits.
			/// </summary>
			public static bool GetUnlock(LevelThemeType levelThemeType)
			{
				int variable = ThemeToGlobalVariable(levelThemeType);
				return variable != -1
					&& GlobalVariable.Get<bool>(variable);
			}

			/// <summary>
			/// GreenForest, RainbowForest and StarSeaCave map to variables 701, 702 and 703; every
			/// other theme gives -1 as the "no variable" marker.
			/// </summary>
			private static int ThemeToGlobalVariable(LevelThemeType levelThemeType)
			{
				return levelThemeType switch
				{
					LevelThemeType.GreenForest =>
						GREEN_FOREST,
					LevelThemeType.RainbowForest =>
						RAINBOW_FOREST,
					LevelThemeType.StarSeaCave =>
						STARSEA_CAVE,
					_ =>
						-1
				};
			}
		}
	}
}
