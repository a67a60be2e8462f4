/*
 * Tracks which GameObject is interacting with an NPC. StartInteraction and FinishInteraction set
 * or clear it, then raise their events.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    public class NPCInteractionMarker : MonoBehaviour
    {
        public bool IsInteracting => Interactor != null;

        public UnityEvent OnStartInteract = new UnityEvent();    
        public UnityEvent OnFinishInteract = new UnityEvent();

        /// <summary>
        /// A public field, so assigning it directly changes IsInteracting without raising either
        /// event.
        /// </summary>
        public GameObject Interactor;

        public void StartInteraction(GameObject interactor)
        {
            Interactor = interactor;
            OnStartInteract.Invoke();
        }


        public void FinishInteraction()
        {
            Interactor = null;
            OnFinishInteract.Invoke();
        }
    }
}
