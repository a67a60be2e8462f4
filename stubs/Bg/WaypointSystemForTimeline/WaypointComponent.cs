// Stand-in for Bg.WaypointSystemForTimeline.WaypointComponent (BansheeGz waypoint system), with Waypoint: a polyline of world
// points; GetPoint(t) goes along it by normalized length.
using System.Collections.Generic;
using UnityEngine;

namespace Bg.WaypointSystemForTimeline
{
    [System.Serializable]
    public class Waypoint
    {
        public Vector3 position;
        public Waypoint() { }
        public Waypoint(Vector3 position) { this.position = position; }
    }

    public class WaypointComponent : MonoBehaviour
    {
        public List<Waypoint> wayPoints = new List<Waypoint>();

        public Vector3 GetPoint(float t)
        {
            if (wayPoints.Count == 0) return transform.position;
            if (wayPoints.Count == 1) return wayPoints[0].position;
            float target = Mathf.Clamp01(t) * WaypointUtility.GetWaypointLength(wayPoints);
            for (int i = 1; i < wayPoints.Count; i++)
            {
                float seg = Vector3.Distance(wayPoints[i - 1].position, wayPoints[i].position);
                if (target <= seg || i == wayPoints.Count - 1)
                    return Vector3.Lerp(wayPoints[i - 1].position, wayPoints[i].position, seg > 0 ? Mathf.Clamp01(target / seg) : 1f);
                target -= seg;
            }
            return wayPoints[wayPoints.Count - 1].position;
        }
    }
}
