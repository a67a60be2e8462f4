/*
 * Maps a friendship value to a grade. Each info covers a half-open range, and the table returns
 * the grade of the first info in list order whose range contains the value.
 */
using System;
using System.Collections.Generic;
using TalviNex.Core.ContentDatabase;
using UnityEngine;

namespace TalviNex.Friendship
{
    public enum FriendshipGrade
    {
        [InspectorName("None")] None,
        [InspectorName("매우 좋아함")] Love,
        [InspectorName("좋아함")] Like,
        [InspectorName("보통")] Neutral,
        [InspectorName("싫어함")] Dislike,
        [InspectorName("매우 싫어함")] Hate
    }
    
    [Serializable]
    public class FriendshipEmoticonInfo
    {
        [field: SerializeField] public FriendshipGrade Grade { get; internal set;}
        [field: SerializeField] public int MinValue { get; internal set; }
        [field: SerializeField] public int MaxValue { get; internal set; }

        public bool Evaluate(float value)
        {
            // Lower bound excluded, upper included: with MinValue 10 and MaxValue 20, 10 fails,
            // 10.5 and 20 pass.
            return MinValue < value && value <= MaxValue;
        }
    }

    public class NPCFriendshipEmoticonDataTable : ContentTableBase
    {
        [SerializeField] private List<FriendshipEmoticonInfo> _emoticonInfos;

        public FriendshipGrade EvaluateGrade(float value)
        {
            // Overlapping ranges resolve to the earliest entry. A value that no range covers, or
            // an empty list, yields None.
            return _emoticonInfos.Find(x => x.Evaluate(value))?.Grade ?? FriendshipGrade.None;
        }
    }
}
