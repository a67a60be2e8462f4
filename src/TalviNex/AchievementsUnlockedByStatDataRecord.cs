/*
 * Holds one record per stat ID with the achievements that stat can unlock and each one's target
 * value. The achievement table looks records up by this ID.
 */
using TalviNex.Core.ContentDatabase;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    [System.Serializable]
    public class AchievementsUnlockedByStatDataRecord : ContentTableRecord<string>
    {
        /// <summary>
        /// FormerlySerializedAs lets data stored under the _id name load into this property.
        /// </summary>
        [field: FormerlySerializedAs("_id")]
        [field: SerializeField] public override string                    ID              { get; internal set; }
        [field: FormerlySerializedAs("_achievementIDs")]
        [field: SerializeField] public AchievementIDWithTriggerValue[]    AchievementIDs { get; private  set; }
    }
}
