// Stand-in for Bg.WaypointSystemForTimeline.WaypointComponent (waypoint system for Timeline): waypoints and the point at a fraction of the path's length.
using System.Collections.Generic;
using UnityEngine;

namespace Bg.WaypointSystemForTimeline
{
    public class WaypointComponent : MonoBehaviour
    {
        public List<Transform> wayPoints = new List<Transform>();

        public Vector3 GetPoint(float t)
        {
            if (wayPoints.Count == 0) return transform.position;
            float total = 0;
            for (int i = 1; i < wayPoints.Count; i++) total += Vector3.Distance(wayPoints[i - 1].position, wayPoints[i].position);
            float target = Mathf.Clamp01(t) * total, walked = 0;
            for (int i = 1; i < wayPoints.Count; i++)
            {
                var a = wayPoints[i - 1].position;
                var b = wayPoints[i].position;
                float seg = Vector3.Distance(a, b);
                if (seg > 0 && walked + seg >= target) return Vector3.Lerp(a, b, (target - walked) / seg);
                walked += seg;
            }
            return wayPoints[wayPoints.Count - 1].position;
        }
    }
}
