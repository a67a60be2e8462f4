// Stand-in for UnityEngine.Collider2D (Unity Physics2D module): shape settings kept; no contacts are simulated; Cast sweeps
// the collider's bounds against the other colliders' bounds, OverlapPoint tests its bounds in the x-y plane, the other
// overlap and cast queries find nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public bool usedByComposite { get; set; }
        public bool usedByEffector { get; set; }
        public Vector2 offset { get; set; }
        public float density { get; set; } = 1f;
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public LayerMask includeLayers { get; set; }
        public LayerMask excludeLayers { get; set; }
        public int shapeCount => 1;
        public float friction => sharedMaterial != null ? sharedMaterial.friction : 0.4f;
        public float bounciness => sharedMaterial != null ? sharedMaterial.bounciness : 0f;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public CompositeCollider2D composite => usedByComposite ? GetComponentInParent<CompositeCollider2D>() : null;
        /// <summary>
        /// The bounds here have zero size and sit at the transform position plus offset, so
        /// OverlapPoint matches only that exact point; Unity sizes the bounds to the collider's
        /// shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
        /// <summary>
        /// IsTouching and IsTouchingLayers always return false in this stub, whereas Unity reports
        /// the collider's current contacts.
        /// </summary>
        public bool IsTouching(Collider2D collider) => false;
        public bool IsTouching(ContactFilter2D contactFilter) => false;
        public bool IsTouching(Collider2D collider, ContactFilter2D contactFilter) => false;
        public bool IsTouchingLayers(int layerMask = -1) => false;
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results) => Physics2D.OverlapCollider(this, contactFilter, results);
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) => Physics2D.OverlapCollider(this, contactFilter, results);
        public int Overlap(ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public int Overlap(ContactFilter2D contactFilter, Collider2D[] results) => 0;
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true) =>
            Cast(direction, new ContactFilter2D { useTriggers = Physics2D.queriesHitTriggers }, results, distance, ignoreSiblingColliders);
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
        {
            var hits = Physics2D.Sweep(this, direction, contactFilter, distance, ignoreSiblingColliders);
            int n = System.Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity, bool ignoreSiblingColliders = true)
        {
            results.Clear();
            results.AddRange(Physics2D.Sweep(this, direction, contactFilter, distance, ignoreSiblingColliders));
            return results.Count;
        }
        public int Raycast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;
        public int Raycast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;
        public int Raycast(Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity) { results.Clear(); return 0; }
        public int GetContacts(ContactPoint2D[] contacts) => 0;
        public int GetContacts(List<ContactPoint2D> contacts) { contacts.Clear(); return 0; }
        public int GetContacts(Collider2D[] colliders) => 0;
        public int GetContacts(List<Collider2D> colliders) { colliders.Clear(); return 0; }
        public int GetContacts(ContactFilter2D contactFilter, List<Collider2D> colliders) { colliders.Clear(); return 0; }
        /// <summary>
        /// Both arguments are ignored here, and the mesh is a quad over the bounds rather than the
        /// collider's shape as in Unity.
        /// </summary>
        public Mesh CreateMesh(bool useBodyPosition, bool useBodyRotation)
        {
            var b = bounds; var m = new Mesh();
            m.vertices = new[] { new Vector3(b.min.x, b.min.y), new Vector3(b.max.x, b.min.y), new Vector3(b.max.x, b.max.y), new Vector3(b.min.x, b.max.y) };
            m.triangles = new[] { 0, 1, 2, 2, 3, 0 };
            return m;
        }
        public ColliderDistance2D Distance(Collider2D collider) => Physics2D.Distance(this, collider);
        public Vector2 ClosestPoint(Vector2 position) => Physics2D.ClosestPoint(position, this);
    }
}
