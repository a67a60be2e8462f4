/*
 * Holds the state of a cube that can be snapped into a star sea cave cube slot. The slot calls its
 * snap handler, which fires the inspector event, plays the activation animation, disables grabbing
 * and records that the cube is snapped.
 */
using TalviNex.Core.Animation;
using TalviNex.Grabbing;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class StarSeaCaveCube : MonoBehaviour
    {
        private static readonly int ACTIVATE_TRIGGER = Animator.StringToHash("ActivateTrigger");

        [SerializeField] private GrabbableObject _grabbableObject;
        [SerializeField] private Animator _animator;

        /// <summary>
        /// Serialized so the snapped state can be seen and preset in the inspector.
        /// </summary>
        [field: SerializeField]
        public bool IsSnapped { get; private set; }

        [field: SerializeField]
        [field: NaughtyAttributes.Label("스냅될 때")]
        public UnityEvent Event_OnSnap { get; private set; }

        /// <summary>
        /// Internal so it is called only by StarSeaCaveCubeSlot once the snapper accepts this cube.
        /// </summary>
        internal void StarSeaCaveCubeSlot_OnSnap()
        {
            Event_OnSnap?.Invoke();

            _animator.SetTrigger(ACTIVATE_TRIGGER);
            // A snapped cube cannot be pulled back out of the slot.
            _grabbableObject.InteractableEnabled = false;

            IsSnapped = true;
        }
    }
}
