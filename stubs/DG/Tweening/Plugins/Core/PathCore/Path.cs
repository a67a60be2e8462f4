// Stand-in for DG.Tweening.Plugins.Core.PathCore.Path (DOTween): waypoints walked at constant speed (segments taken as straight lines).
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        public PathType type;
        public Vector3[] wps;
        public bool isClosed;

        /// <summary>
        /// The type is stored, but every path is walked as straight segments between waypoints, and
        /// subdivisionsXSegment and gizmoColor are ignored. DOTween curves CatmullRom and
        /// CubicBezier paths through their waypoints.
        /// </summary>
        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment = 10, Color? gizmoColor = null)
        {
            this.type = type;
            wps = waypoints ?? new Vector3[0];
        }

        public float Length(Vector3 from)
        {
            float len = 0;
            var prev = from;
            foreach (var p in Points(from)) { len += (p - prev).magnitude; prev = p; }
            return len;
        }

        System.Collections.Generic.List<Vector3> Points(Vector3 from)
        {
            var list = new System.Collections.Generic.List<Vector3>(wps);
            if (isClosed) list.Add(from);
            return list;
        }

        public int WaypointIndex(Vector3 from, float t)
        {
            float target = Length(from) * t, walked = 0;
            int index = 0;
            var prev = from;
            foreach (var p in Points(from))
            {
                walked += (p - prev).magnitude;
                if (walked > target + 1e-5f) break;
                index++;
                prev = p;
            }
            return index;
        }

        public Vector3 Evaluate(Vector3 from, float t)
        {
            var pts = Points(from);
            if (pts.Count == 0) return from;
            float target = Length(from) * t, walked = 0;
            var prev = from;
            foreach (var p in pts)
            {
                float seg = (p - prev).magnitude;
                if (seg > 0 && walked + seg >= target) return prev + (p - prev) * ((target - walked) / seg);
                walked += seg;
                prev = p;
            }
            return t <= 0 ? from : prev;
        }
    }
}
