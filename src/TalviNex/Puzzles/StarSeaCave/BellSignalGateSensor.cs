/*
 * Opens bell-signal gates while the player stands inside this object's 2D trigger. Entering asks
 * every listed gate to open at once. While the player stays inside, each gate's
 * bell-count-increased event makes this sensor ask that same gate to open again, so a bell rung
 * later still opens it. The handler is subscribed in OnEnable and removed in OnDisable, so the
 * array must not change between the two.
 */
using NaughtyAttributes;
using TalviNex.Interaction;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex.Puzzles.StarSeaCave
{
    public class BellSignalGateSensor : MonoBehaviour
    {
        [SerializeField][Label("열림 신호를 보낼 종 전용 장애물")]
        private BellSignalGate[] _bellSignalGates;
        
        /// <summary>
        /// Set on enter and cleared on exit of a qualifying collider, and read by the bell-count
        /// handler to decide whether to ask the gate to open again.
        /// </summary>
        private bool _hasPlayer;
        
        private void OnEnable()
        {
            foreach (BellSignalGate bellSignalGate in _bellSignalGates)
            {
                bellSignalGate.OnBellCountIncreased += BellSignalGateOnOnBellCountIncreased;
            }
        }
        
        private void OnDisable()
        {
            foreach (BellSignalGate bellSignalGate in _bellSignalGates)
            {
                bellSignalGate.OnBellCountIncreased -= BellSignalGateOnOnBellCountIncreased;
            }
        }
         
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (!IsValidCollider(other)) return;
            
            _hasPlayer = true;
            foreach (BellSignalGate bellSignalGate in _bellSignalGates)
            {
                bellSignalGate.RequestOpenGate();
            }
        }
        
        private void OnTriggerExit2D(Collider2D other)
        {
            if (!IsValidCollider(other)) return;
            
            _hasPlayer = false;
        }

        /// <summary>
        /// The count argument is ignored, and only the gate that raised the event is asked to open.
        /// </summary>
        private void BellSignalGateOnOnBellCountIncreased(BellSignalGate bellSignalGate, int _)
        {
            if (_hasPlayer)
            {
                bellSignalGate.RequestOpenGate();
            }
        }
        
        private bool IsValidCollider(Collider2D other)
        {
            if (other.isTrigger) return false;
            // Accepts only a collider on its rigidbody's own GameObject, so child colliders of the
            // player body do not fire enter or exit again.
            if (!other.attachedRigidbody || other.attachedRigidbody.gameObject != other.gameObject) return false;
            return other.CompareTag("Player");
        }
    }
}
