/*
 * Carries the settings for one position transition. The transition code reads its public fields
 * once, when the transition starts. Each constructor fills only one kind of target, so the
 * transition can tell which to use from whether PositionName is null or empty.
 */
using System;
using UnityEngine;

namespace TalviNex
{
    public class PositionTransistorData
    {
        public GameObject ObjectToTeleport;
        public Vector3 PositionVector;
        public string PositionName;
        public bool UseTransitionEffect;
        public Action OnAfterTransition;
        public bool UseRigidbody;

        public PositionTransistorData(
            GameObject gameObject,
            Vector3 position,
            bool useTransitionEffect = true,
            Action onAfterTransition = null,
            bool useRigidbody = false)
        {
            ObjectToTeleport = gameObject;
            PositionVector = position;
            // A null name makes the transition teleport to the vector.
            PositionName = null;
            UseTransitionEffect = useTransitionEffect;
            OnAfterTransition = onAfterTransition;
            UseRigidbody = useRigidbody;
        }

        public PositionTransistorData(
            GameObject gameObject,
            string position,
            bool useTransitionEffect = true,
            Action onAfterTransition = null,
            bool useRigidbody = false)
        {
            ObjectToTeleport = gameObject;
            // The vector is unused when the name is non-empty. With an empty string, the
            // transition goes to Vector3.zero.
            PositionVector = Vector3.zero;
            PositionName = position;
            UseTransitionEffect = useTransitionEffect;
            OnAfterTransition = onAfterTransition;
            UseRigidbody = useRigidbody;
        }

        /// <summary>
        /// Changes the fields of this same instance and returns it, so it can be chained after a
        /// constructor. A null action leaves everything unchanged.
        /// </summary>
        public PositionTransistorData Configure(Action<PositionTransistorData> configure)
        {
            configure?.Invoke(this);
            return this;
        }
    }
}
