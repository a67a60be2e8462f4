// Stand-in for Bg.WaypointSystemForTimeline.WaypointUtility (BansheeGz waypoint system): the length of a waypoint polyline.
using System.Collections.Generic;
using UnityEngine;

namespace Bg.WaypointSystemForTimeline
{
    public static class WaypointUtility
    {
        public static float GetWaypointLength(IList<Waypoint> wayPoints)
        {
            float len = 0f;
            for (int i = 1; i < wayPoints.Count; i++) len += Vector3.Distance(wayPoints[i - 1].position, wayPoints[i].position);
            return len;
        }
    }
}
