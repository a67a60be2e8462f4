using UnityEngine;

namespace TalviNex
{
    /// <summary>
    /// A creature's awareness of one thing: who it is, how noticeable it is, how much awareness has built up and
    /// where it was last perceived.
    /// </summary>
    public class RecognitionData
    {
        public CreaturePreference Target { get; }
        public string CreatureID => Target != null ? Target.CreatureID : string.Empty;
        public Transform Transform => Target != null ? Target.transform : null;
        public float Exposure => Target != null ? Target.Exposure : 0f;

        public float RecognitionValue { get; internal set; }
        public RecognitionType RecognitionType { get; internal set; }
        public Vector2 Position { get; internal set; }

        public RecognitionData(CreaturePreference target)
        {
            Target = target;
        }
    }
}
