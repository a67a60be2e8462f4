using System;
using UnityEngine;

namespace TalviNex.Cat
{
    /// <summary>
    /// A prop an animal uses in its schedule (a bed, a scratcher...): where to walk to, where to act, which
    /// animations to play and for how long. Graphs read it through BreakInteractScheduleData.
    /// </summary>
    public class InteractScheduleProp : MonoBehaviour
    {
        [Serializable]
        public class InteractScheduleData
        {
            public GameObject InteractObject;
            public Collider2D ObjectCollider;
            public Transform StartTransform;
            public Transform ActingTransform;
            public int PropHeight;
            public string CharacterAnimationName;
            public string ObjectAnimationName;
            public float ScheduleDuration = 10f;
            public global::TalviNex.Utility.Utility.LookDirection Direction = global::TalviNex.Utility.Utility.LookDirection.Down;
        }

        [SerializeField] private InteractScheduleData _scheduleData = new InteractScheduleData();

        public InteractScheduleData ScheduleData => _scheduleData;

        private void Reset()
        {
            _scheduleData.InteractObject = gameObject;
            _scheduleData.ObjectCollider = GetComponentInChildren<Collider2D>();
            _scheduleData.StartTransform = transform;
            _scheduleData.ActingTransform = transform;
        }
    }
}
