// Stand-in for UnityEngine.Physics2D (Unity Physics2D module): settings and ignore pairs kept; no simulation. Distance,
// OverlapCircle (with a filter, into a list or an array), OverlapCapsule (its box, into a list), Raycast and a filtered CircleCast (swept as the circle's square) work on the
// live colliders' bounds in the x-y plane; other queries find nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        public static bool autoSyncTransforms { get; set; }
        public static float defaultContactOffset { get; set; } = 0.01f;
        public static SimulationMode2D simulationMode { get; set; }

        static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
        static readonly Dictionary<int, int> s_LayerMasks = new Dictionary<int, int>();
        static (int, int) Pair(Object a, Object b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) s_Ignored.Add(Pair(collider1, collider2)); else s_Ignored.Remove(Pair(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) => s_Ignored.Contains(Pair(collider1, collider2));
        public static int GetLayerCollisionMask(int layer) => s_LayerMasks.TryGetValue(layer, out var m) ? m : -1;
        public static void SetLayerCollisionMask(int layer, int layerMask) => s_LayerMasks[layer] = layerMask;
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (GetLayerCollisionMask(layer1) & (1 << layer2)) == 0;
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int m = GetLayerCollisionMask(layer1);
            SetLayerCollisionMask(layer1, ignore ? m & ~(1 << layer2) : m | (1 << layer2));
            m = GetLayerCollisionMask(layer2);
            SetLayerCollisionMask(layer2, ignore ? m & ~(1 << layer1) : m | (1 << layer1));
        }
        /// <summary>
        /// Steps nothing and always returns true, while Unity's Simulate advances bodies and
        /// contacts.
        /// </summary>
        public static bool Simulate(float step) => true;
        public static void SyncTransforms() { }

        /// <summary>
        /// Measured between axis-aligned bounds rather than shapes as in Unity: boxes with x
        /// extents 1 whose centres are 3 apart on x give gx = 1 and gy = -2, so the distance is 1
        /// with an x normal.
        /// </summary>
        public static ColliderDistance2D Distance(Collider2D colliderA, Collider2D colliderB)
        {
            if (colliderA == null || colliderB == null) return default;
            Bounds a = colliderA.bounds, b = colliderB.bounds;
            Vector2 d = b.center - a.center;
            float gx = Mathf.Abs(d.x) - a.extents.x - b.extents.x, gy = Mathf.Abs(d.y) - a.extents.y - b.extents.y;
            Vector2 normal = gx > gy ? new Vector2(Mathf.Sign(d.x), 0) : new Vector2(0, Mathf.Sign(d.y));
            float dist = gx > 0 && gy > 0 ? Mathf.Sqrt(gx * gx + gy * gy) : Mathf.Max(gx, gy);
            return new ColliderDistance2D { isValid = true, distance = dist, normal = normal, pointA = (Vector2)a.ClosestPoint(b.center), pointB = (Vector2)b.ClosestPoint(a.center) };
        }
        public static Vector2 ClosestPoint(Vector2 position, Collider2D collider) => collider.bounds.ClosestPoint(position);

        static IEnumerable<Collider2D> Colliders(ContactFilter2D f) => Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled && (f.useTriggers || !c.isTrigger)
            && (!f.useLayerMask || (f.layerMask.value & (1 << c.gameObject.layer)) != 0)
            && (!f.useDepth || c.transform.position.z >= f.minDepth && c.transform.position.z <= f.maxDepth));
        static bool Hit(Bounds b, Vector2 o, Vector2 d, out float t)
        {
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-6f) { if (o[i] < b.min[i] || o[i] > b.max[i]) { t = 0; return false; } continue; }
                float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            t = near;
            return near <= far;
        }
        // A collider swept along a direction: each other collider's bounds grown by its extents, hit by a ray from its centre; nearest first.
        internal static List<RaycastHit2D> Sweep(Collider2D self, Vector2 direction, ContactFilter2D filter, float distance, bool ignoreSiblings)
        {
            var hits = new List<RaycastHit2D>();
            Bounds own = self.bounds;
            var d = direction.normalized;
            foreach (var c in Colliders(filter))
            {
                if (c == self || ignoreSiblings && c.attachedRigidbody != null && c.attachedRigidbody == self.attachedRigidbody) continue;
                var b = c.bounds;
                b.Expand(own.size);
                if (!Hit(b, own.center, d, out var t) || t > distance) continue;
                var p = (Vector2)own.center + d * t;
                var n = Mathf.Abs(p.x - b.center.x) * b.extents.y >= Mathf.Abs(p.y - b.center.y) * b.extents.x
                    ? new Vector2(Mathf.Sign(p.x - b.center.x), 0) : new Vector2(0, Mathf.Sign(p.y - b.center.y));
                hits.Add(new RaycastHit2D { collider = c, distance = t, centroid = p, normal = n, point = p - Vector2.Scale(n, own.extents), fraction = float.IsInfinity(distance) ? 0 : t / distance });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            RaycastHit2D best = default;
            var filter = new ContactFilter2D { useTriggers = queriesHitTriggers, useLayerMask = true, layerMask = layerMask, useDepth = true, minDepth = minDepth, maxDepth = maxDepth };
            foreach (var c in Colliders(filter))
                if (Hit(c.bounds, origin, direction.normalized, out var t) && t <= distance && (!best || t < best.distance))
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + direction.normalized * t, fraction = t / distance };
            return best;
        }
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;
        public static int Raycast(Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity) { results.Clear(); return 0; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) => new RaycastHit2D[0];
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => 0;
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) => default;
        public static int Linecast(Vector2 start, Vector2 end, ContactFilter2D contactFilter, RaycastHit2D[] results) => 0;
        public static int Linecast(Vector2 start, Vector2 end, ContactFilter2D contactFilter, List<RaycastHit2D> results) { results.Clear(); return 0; }
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) => default;
        /// <summary>
        /// Sweeps the circle's bounding square, so a corner can hit where Unity's round cast would
        /// not; BoxCast here ignores angle.
        /// </summary>
        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
            => BoxCast(origin, new Vector2(radius * 2f, radius * 2f), 0f, direction, contactFilter, results, distance);
        public static int CircleCast(Vector2 origin, float radius, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity)
        {
            // Hits beyond 64 are dropped, while Unity's list overload grows the list to hold every
            // hit.
            var hits = new RaycastHit2D[64];
            var n = CircleCast(origin, radius, direction, contactFilter, hits, distance);
            results.Clear();
            results.AddRange(hits.Take(n));
            return n;
        }
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => new RaycastHit2D[0];
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) => default;
        public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity)
        {
            var d = direction.normalized; var n = 0;
            foreach (var (c, t) in Colliders(contactFilter).Select(c => { var b = c.bounds; b.Expand(new Vector3(size.x, size.y, 0)); return (c, hit: Hit(b, origin, d, out var t), t); })
                .Where(h => h.hit && h.t <= distance).OrderBy(h => h.t).Select(h => (h.c, h.t)).Take(results.Length))
                results[n++] = new RaycastHit2D { collider = c, distance = t, point = origin + d * t, centroid = origin + d * t, fraction = t / distance };
            return n;
        }
        /// <summary>
        /// This list overload finds nothing, unlike the array overload above and Unity.
        /// </summary>
        public static int BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity) { results.Clear(); return 0; }
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => new RaycastHit2D[0];
        public static RaycastHit2D CapsuleCast(Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => default;
        public static int CapsuleCast(Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle, Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;
        public static int CapsuleCast(Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle, Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity) { results.Clear(); return 0; }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) => null;
        static IEnumerable<Collider2D> At(Vector2 point, ContactFilter2D f) => Colliders(f).Where(c => c.bounds.Contains(new Vector3(point.x, point.y, c.bounds.center.z)));
        public static int OverlapPoint(Vector2 point, ContactFilter2D contactFilter, Collider2D[] results)
        {
            var n = 0;
            foreach (var c in At(point, contactFilter)) if (n < results.Length) results[n++] = c;
            return n;
        }
        public static int OverlapPoint(Vector2 point, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); results.AddRange(At(point, contactFilter)); return results.Count; }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => new Collider2D[0];
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) => null;
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            var found = new List<Collider2D>();
            OverlapCircle(point, radius, contactFilter, found);
            int n = Mathf.Min(found.Count, results.Length);
            found.CopyTo(0, results, 0, n);
            return n;
        }
        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            // Distance is taken to each collider's bounds, so a point near a bounds corner outside
            // a round collider still counts, unlike Unity.
            results.AddRange(Colliders(contactFilter).Where(c => Vector2.Distance(c.bounds.ClosestPoint(new Vector3(point.x, point.y, c.bounds.center.z)), point) <= radius));
            return results.Count;
        }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) => new Collider2D[0];
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers) => 0;
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity) => null;
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, Collider2D[] results)
        {
            var box = new Bounds(point, size); var n = 0;
            // angle is ignored, so the box is never rotated as it is in Unity.
            foreach (var c in Colliders(contactFilter).Where(c => { var b = c.bounds; b.center = new Vector3(b.center.x, b.center.y, 0); return b.Intersects(box); }).Take(results.Length)) results[n++] = c;
            return n;
        }
        public static int OverlapBox(Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) => new Collider2D[0];
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers) => null;
        public static int OverlapArea(Vector2 pointA, Vector2 pointB, ContactFilter2D contactFilter, Collider2D[] results) => 0;
        public static int OverlapArea(Vector2 pointA, Vector2 pointB, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public static Collider2D OverlapCapsule(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, int layerMask = DefaultRaycastLayers) => null;
        public static int OverlapCapsule(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, ContactFilter2D contactFilter, Collider2D[] results) => 0;
        public static int OverlapCapsule(Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            results.Clear();
            // The capsule is tested as its whole box of size, ignoring direction and angle, while
            // Unity rounds its ends.
            results.AddRange(Colliders(contactFilter).Where(c => { var b = c.bounds; b.center = new Vector3(b.center.x, b.center.y, 0); return b.Intersects(new Bounds(point, size)); }));
            return results.Count;
        }
        static IEnumerable<Collider2D> Overlapping(Collider2D collider, ContactFilter2D f) => Colliders(f).Where(c => c != collider && c.bounds.Intersects(collider.bounds));
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            var n = 0;
            foreach (var c in Overlapping(collider, contactFilter).Take(results.Length)) results[n++] = c;
            return n;
        }
        public static int OverlapCollider(Collider2D collider, ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); results.AddRange(Overlapping(collider, contactFilter)); return results.Count; }
        /// <summary>
        /// Without a filter this finds nothing, while Unity returns the overlapping colliders.
        /// </summary>
        public static int OverlapCollider(Collider2D collider, List<Collider2D> results) { results.Clear(); return 0; }
        /// <summary>
        /// Always false because no contacts are ever made, while Unity reports contacts from the
        /// last simulation step.
        /// </summary>
        public static bool IsTouching(Collider2D collider1, Collider2D collider2) => false;
        public static bool IsTouchingLayers(Collider2D collider, int layerMask = -1) => false;
    }

    public enum SimulationMode2D { FixedUpdate = 0, Update = 1, Script = 2 }
}
