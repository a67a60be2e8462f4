using TalviNex.Core.CustomMessageHandler;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex
{
    public class SwimmingAreaGroundChecker : MonoBehaviour
    {
        [field: SerializeField]
        public bool IsEnabled { get; set; } = true;
        
        private void OnTriggerEnter2D(Collider2D col)
        {
            // While disabled, both enter and exit are skipped, so an exit missed here can leave
            // the swimmer force-grounded.
            if (!IsEnabled)
            {
                return;
            }
            
            if (!col.CompareTag("Swimmer"))
            {
                return;
            }

            // Entering sets force-ground and leaving clears it, with no count, so leaving one of
            // two overlapping ground zones clears it.
            ExecuteEvents.ExecuteHierarchy<ISwimmingAreaGroundEventHandler>(col.gameObject, null, (handler, e) =>
            {
                handler.OnCheck(true);
            });
        }

        private void OnTriggerExit2D(Collider2D col)
        {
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
                handler.OnCheck(false);
            });
        }
    }
}
