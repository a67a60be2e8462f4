/*
 * When a 2D collider enters or leaves this trigger, it forwards the event up that collider's
 * object hierarchy to an IEventHandler. An optional tag filter applies first. Entry passes the
 * configured target z and exit passes nothing.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Layered2DSystem
{
    /// <summary>
    /// Collider를 이용하여 발이 닿는 면이 변경돠는 트리거
    /// </summary>
    public class Layered2DSortingOrderChangeTrigger : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D col)
        {
            // An empty tag turns filtering off; otherwise colliders with any other tag are
            // ignored.
            if (!string.IsNullOrEmpty(_restrictionTag) && !col.CompareTag(_restrictionTag))
            {
                return;
            }

            // ExecuteHierarchy starts at the collider's object and climbs through its parents,
            // invoking only the first object that has an IEventHandler. The event data is null
            // because the handlers never read it.
            ExecuteEvents.ExecuteHierarchy(col.gameObject,
                                           null,
                                           (IEventHandler handler, BaseEventData evt) => { handler.OnEnter(_targetZPosition); }
                                          );
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            if (!string.IsNullOrEmpty(_restrictionTag) && !col.CompareTag(_restrictionTag))
            {
                return;
            }

            ExecuteEvents.ExecuteHierarchy(col.gameObject, null, (IEventHandler handler, BaseEventData evt) => handler.OnExit());
        }

        #region Unity Messages
        [Tag]
        [SerializeField]
        private string _restrictionTag;
        [SerializeField]
        private float _targetZPosition;
        #endregion Unity Messages

        internal interface IEventHandler : IEventSystemHandler
        {
            void OnEnter(float z);
            void OnExit();
        }
    }
}
