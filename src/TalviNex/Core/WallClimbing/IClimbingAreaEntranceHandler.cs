/*
 * Unity event-system receiver notified on entering and leaving a climbing area entrance.
 */
using UnityEngine.EventSystems;

namespace TalviNex.Core.WallClimbing
{
    public interface IClimbingAreaEntranceHandler : IEventSystemHandler
    {
        public void OnEntranceEnter(ClimbingArea area);
        public void OnEntranceExit(ClimbingArea area);
    }
}
