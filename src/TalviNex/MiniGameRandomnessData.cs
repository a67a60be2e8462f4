/*
 * Holds serializable speed settings: a base speed, a randomness switch, and the minimum and
 * maximum of a random speed range.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex
{
    [System.Serializable]
    public struct MiniGameRandomnessData
    {
        [Tooltip("판정선이 한 바퀴 도는데 걸리는 시간을 입력하십시오.")]
        public float Speed;
        public bool ActivateRandomness;
        public float SpeedRandomRangeMinimum;
        /// <summary>
        /// The inspector shows the maximum only while randomness is on, but shows the minimum at
        /// all times.
        /// </summary>
        [ShowIf("ActivateRandomness")]
        public float SpeedRandomRangeMaximum;
    }
}
