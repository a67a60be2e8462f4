using UnityEngine;

namespace TalviNex.Core.ContentDatabase.Puzzle
{
	public enum SignalType
	{
		/// <summary>
		/// Value 0 is the no-signal default.
		/// </summary>
		[InspectorName("없음")]
		None = 0,

		[InspectorName("파랑")]
		Blue = 1,

		[InspectorName("노랑")]
		Yellow = 2,

		// Read by 016's puzzles (a floating stone's first colour, the bubble, bell tower and bell gate signals).
		Red = 3,
		Linear = 4,
		Permanent = 5,
		Always = 6,
	}
}
