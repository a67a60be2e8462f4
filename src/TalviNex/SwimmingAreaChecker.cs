/*
 * Sends swimming-area enter and exit events to objects tagged Swimmer when their 2D colliders
 * cross this trigger. ExecuteHierarchy walks up from the collider's object to the first one with
 * an ISwimmingAreaEventHandler, so the Swimmer can sit on a parent.
 */
using TalviNex.Core.CustomMessageHandler;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class SwimmingAreaChecker : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D col)
        {
            if (!col.CompareTag("Swimmer"))
            {
                return;
            }

            ExecuteEvents.ExecuteHierarchy<ISwimmingAreaEventHandler>(col.gameObject, null, (handler, e) =>
            {
                handler.OnCheck(true);
            });
        }

        private void OnTriggerExit2D(Collider2D col)
        {
            if (!col.CompareTag("Swimmer"))
            {
                return;
            }

            ExecuteEvents.ExecuteHierarchy<ISwimmingAreaEventHandler>(col.gameObject, null, (handler, e) =>
            {
                // Each enter must be matched by this exit for the Swimmer's area count to return
                // to zero.
                handler.OnCheck(false);
            });
        }
    }
}
