/*
 * Pairs an achievement ID with the stat value that triggers it, kept in serialized private fields
 * behind read-only getters.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex
{
    [System.Serializable]
    public class AchievementIDWithTriggerValue
    {
        [SerializeField] private int    _targetValue;
        [SerializeField] private string _achievementID;

        public int    TargetValue   => _targetValue;
        public string AchievementID => _achievementID;
    }
}
