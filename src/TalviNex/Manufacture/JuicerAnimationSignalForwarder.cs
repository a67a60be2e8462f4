/*
 * Lets animation events on a child object reach the parent juicer, changing the animator speed to
 * WorkingSpeed during the pulling phase.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Manufacture
{
    public class JuicerAnimationSignalForwarder : MonoBehaviour
    {
        [SerializeField, ReadOnly] private JuicerMachine _machine;

        /// <summary>
        /// Finds the machine again when it is unset or is not the direct parent; Awake repeats this
        /// check at runtime.
        /// </summary>
        private void OnValidate()
        {
            if (!_machine || _machine.transform != transform.parent)
            {
                _machine = GetComponentInParent<JuicerMachine>();
            }
        }

        private void Awake()
        {
            OnValidate();
        }

        public void AnimationEvent_StartPulling()
        {
            _machine.StartPulling();
        }

        public void AnimationEvent_FinishPulling()
        {
            _machine.StopPulling();
        }
    }
}
