/*
 * Four brewing difficulty levels, stored in a byte and used as dictionary keys for per-difficulty
 * phase data.
 */
namespace TalviNex.Core.ContentDatabase.Brewing.Data
{
	public enum BrewingDifficulty : byte
	{
		Level1,
		Level2,
		Level3,
		Level4,
	}
}
