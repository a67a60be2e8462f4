/*
 * Relays an animation event on a child object to the parent kneader's TriggerFlushGas.
 */
using NaughtyAttributes;
using UnityEngine;

namespace TalviNex.Manufacture
{
    public class KneaderAnimationSignalForwarder : MonoBehaviour
    {
        [SerializeField, ReadOnly] private KneaderMachine _machine;

        /// <summary>
        /// Finds the kneader again when it is unset or is not the direct parent; Awake runs the
        /// same check.
        /// </summary>
        private void OnValidate()
        {
            if (!_machine || _machine.transform != transform.parent)
            {
                _machine = GetComponentInParent<KneaderMachine>();
            }
        }

        private void Awake()
        {
            OnValidate();
        }

        public void AnimationEvent_FlushGasTrigger()
        {
            _machine.TriggerFlushGas();
        }
    }
}
