/*
 * Ranks how much a character likes a present, from Love at 0 to Hate at 4.
 */
using UnityEngine;

namespace TalviNex.Core.ContentDatabase
{
    public enum PresentRank
    {
        [InspectorName("매우 좋아하는 것")] Love = 0,
        [InspectorName("좋아하는 것")] Like = 1,
        [InspectorName("보통")] Neutral = 2,
        [InspectorName("싫어하는 것")] Dislike = 3,
        [InspectorName("매우 싫어하는 것")] Hate = 4,
    }
}
