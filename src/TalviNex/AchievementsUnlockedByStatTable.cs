/*
 * Stores achievement-by-stat records keyed by stat ID and answers which achievements a given stat
 * value has reached.
 */
using TalviNex.Core.ContentDatabase;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TalviNex
{
    public class AchievementsUnlockedByStatTable : UniqueKeyContentTableBase<string, AchievementsUnlockedByStatDataRecord>
    {
        #region Implementation of UniqueKeyContentTable<string, AchievementsUnlockedByStatDataRecord>
        /// <summary>
        /// A null or empty stat ID counts as the default key.
        /// </summary>
        public override bool IsDefaultKey(string key) => string.IsNullOrEmpty(key);
        /// <summary>
        /// Null keys hash to 0 instead of throwing.
        /// </summary>
        public override int  GetHashCodeFromKey(string key) => key != null ? key.GetHashCode() : 0;
        #endregion

        /// <summary>
        /// Returns true with every achievement whose target is at or below value. Example: targets
        /// 100, 10 and 50 with value 60 sort to 10, 50, 100; the last index at or below 60 is 1, so
        /// the first two IDs are returned. Returns false with an empty sequence when the stat has
        /// no record or no target is reached.
        /// </summary>
        public bool TryGetAchievementsTriggeredByIntStat(string statID, int value, out IEnumerable<string> triggerAchievements)
        {
            triggerAchievements = Enumerable.Empty<string>();
            if (!TryGetRecord(statID, out var record))
                return false;

            // 업적 목표 값이 낮은 순으로 정렬한다.
            var list = new List<AchievementIDWithTriggerValue>(record.AchievementIDs);
            var orderedList = list.OrderBy(x => x.TargetValue).ToList();
            
            // 입력받은 값보다 낮거나 같은 값을 가진 모든 업적을 추출한다.
            var lastIndex = orderedList.FindLastIndex(x => x.TargetValue <= value);
            if (lastIndex < 0)
                return false;
            
            // The result is deferred LINQ over the sorted copy, so it is evaluated only when
            // enumerated.
            triggerAchievements = orderedList.Where((_, index) => index <= lastIndex).Select(x => x.AchievementID);
            return true;
        }
    }
}
