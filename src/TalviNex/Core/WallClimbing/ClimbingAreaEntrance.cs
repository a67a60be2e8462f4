/*
 * Passes trigger enter and exit events on an entrance region to any IClimbingAreaEntranceHandler
 * on the colliding object, along with the owning area, and stays silent while no area is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.Core.WallClimbing
{
    public class ClimbingAreaEntrance : ClimbingAreaRegion
    {
        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (!Area)
                return;

            // ExecuteEvents.Execute reaches only the colliding object's own components and passes
            // no event data.
            ExecuteEvents.Execute<IClimbingAreaEntranceHandler>
            (
                collider.gameObject,
                null,
                (handler, eventData) => handler.OnEntranceEnter(Area)
            );
        }

        private void OnTriggerExit2D(Collider2D collider)
        {
            if (!Area)
                return;

            ExecuteEvents.Execute<IClimbingAreaEntranceHandler>
            (
                collider.gameObject,
                null,
                (handler, eventData) => handler.OnEntranceExit(Area)
            );
        }
    }
}
