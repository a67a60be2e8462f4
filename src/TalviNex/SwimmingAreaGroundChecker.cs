/*
 * Forces tagged swimmers into a grounded state while they overlap this trigger. Enter and exit
 * send ISwimmingAreaGroundEventHandler events up each collider's hierarchy. A set records which
 * objects were grounded here, so the exit that releases them can be told apart from one that
 * should be skipped.
 */
using System.Collections.Generic;
using TalviNex.Core.CustomMessageHandler;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class SwimmingAreaGroundChecker : MonoBehaviour
    {
        [field: SerializeField]
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Holds the objects that received a grounding enter here; the HashSet ignores a repeated
        /// add.
        /// </summary>
        private readonly HashSet<GameObject> _groundedSwimmers = new HashSet<GameObject>();
        
        private void OnTriggerEnter2D(Collider2D col)
        {
            // While disabled, enter is skipped; exit still clears a swimmer that was grounded
            // here while enabled.
            if (!IsEnabled)
            {
                return;
            }
            
            if (!col.CompareTag("Swimmer"))
            {
                return;
            }

            ExecuteEvents.ExecuteHierarchy<ISwimmingAreaGroundEventHandler>(col.gameObject, null, (handler, e) =>
            {
                handler.OnCheck(true);
            });
            _groundedSwimmers.Add(col.gameObject);
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            // Skipped only when disabled and the object is not in the set; for example, an object
            // grounded before the disable is still sent false here.
            if (!IsEnabled && !_groundedSwimmers.Contains(col.gameObject))
            {
                return;
            }
            
            if (!col.CompareTag("Swimmer"))
            {
                return;
            }

            ExecuteEvents.ExecuteHierarchy<ISwimmingAreaGroundEventHandler>(col.gameObject, null, (handler, e) =>
            {
                handler.OnCheck(false);
            });
            // Removing it keeps the set to objects still inside, so a later exit while disabled is
            // skipped.
            _groundedSwimmers.Remove(col.gameObject);
        }
    }
}
