// Stand-in for UnityEngine.Rigidbody2D (Unity Physics2D module), with RigidbodyType2D, RigidbodyConstraints2D, ForceMode2D,
// RigidbodyInterpolation2D, CollisionDetectionMode2D and RigidbodySleepMode2D: no simulation; MovePosition places the body at
// the next physics step (the last call before it wins), MoveRotation turns the transform, forces change the kept velocity,
// and each physics step applies the linear drag to it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    [System.Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyInterpolation2D { None = 0, Interpolate = 1, Extrapolate = 2 }
    public enum CollisionDetectionMode2D { Discrete = 0, Continuous = 1 }
    public enum RigidbodySleepMode2D { NeverSleep = 0, StartAwake = 1, StartAsleep = 2 }

    public sealed class Rigidbody2D : Component
    {
        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        public Rigidbody2D() => s_Bodies.Add(this);

        // The physics step's linear drag, as the engine damps a dynamic body: v / (1 + dt * drag).
        internal static void Step(float dt)
        {
            s_Bodies.RemoveAll(b => !IsAlive(b));
            foreach (var b in s_Bodies)
                if (b.m_Target is Vector2 target && b.gameObject != null) { b.m_Target = null; b.position = target; }
            // Only linear drag acts here: velocity never moves the body and gravityScale is never
            // read, whereas Unity integrates gravity and velocity into the position each physics
            // step.
            foreach (var b in s_Bodies)
                if (b.gameObject != null && b.bodyType == RigidbodyType2D.Dynamic && b.simulated && b.drag > 0f && b.gameObject.activeInHierarchy) b.velocity /= 1f + dt * b.drag;
        }

        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public bool simulated { get; set; } = true;
        public bool useFullKinematicContacts { get; set; }
        public bool useAutoMass { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float linearDamping { get => drag; set => drag = value; }
        public float angularDamping { get => angularDrag; set => angularDrag = value; }
        public float gravityScale { get; set; } = 1f;
        public bool freezeRotation { get => (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; set => constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; }
        public RigidbodyConstraints2D constraints { get; set; }
        public RigidbodyInterpolation2D interpolation { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }
        public RigidbodySleepMode2D sleepMode { get; set; } = RigidbodySleepMode2D.StartAwake;
        public Vector2 velocity { get; set; }
        public Vector2 linearVelocity { get => velocity; set => velocity = value; }
        public float angularVelocity { get; set; }
        public Vector2 centerOfMass { get; set; }
        public Vector2 worldCenterOfMass => position + centerOfMass;
        public float inertia { get; set; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.rotation = Quaternion.Euler(0, 0, value); }
        public int attachedColliderCount => GetComponentsInChildren<Collider2D>().Length;
        /// <summary>
        /// Always awake in this stub, and Sleep and WakeUp below do nothing, unlike Unity, which
        /// tracks each body's sleep state.
        /// </summary>
        public bool IsAwake() => true;
        public bool IsSleeping() => false;
        public void WakeUp() { }
        public void Sleep() { }
        Vector2? m_Target;
        public void MovePosition(Vector2 position) => m_Target = position;
        /// <summary>
        /// Turns the transform at once, unlike Unity, which applies the rotation at the next
        /// physics step, as MovePosition does here.
        /// </summary>
        public void MoveRotation(float angle) => rotation = angle;
        public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic || mass <= 0f) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }
        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force) => AddForce(transform.TransformDirection(relativeForce), mode);
        /// <summary>
        /// The position is ignored, so no torque arises, unlike Unity, which also turns the body
        /// about its centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) => AddForce(force, mode);
        /// <summary>
        /// Does nothing here, unlike Unity, which changes the angular velocity.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) { }
        public Vector2 GetPoint(Vector2 point) => transform.InverseTransformPoint(point);
        public Vector2 GetRelativePoint(Vector2 relativePoint) => transform.TransformPoint(relativePoint);
        public ColliderDistance2D Distance(Collider2D collider)
        {
            ColliderDistance2D best = default; bool any = false;
            foreach (var c in GetComponentsInChildren<Collider2D>()) { var d = Physics2D.Distance(c, collider); if (!any || d.distance < best.distance) { best = d; any = true; } }
            return best;
        }
        /// <summary>
        /// From here to the end of the class, contact and overlap queries report false or zero,
        /// unlike Unity, which tests the attached colliders.
        /// </summary>
        public bool IsTouching(Collider2D collider) => false;
        public bool IsTouchingLayers(int layerMask = -1) => false;
        public bool OverlapPoint(Vector2 point) => false;
        public int GetAttachedColliders(List<Collider2D> results) { results.Clear(); results.AddRange(GetComponentsInChildren<Collider2D>()); return results.Count; }
        public int GetAttachedColliders(Collider2D[] results) { var a = GetComponentsInChildren<Collider2D>(); int n = System.Math.Min(a.Length, results.Length); System.Array.Copy(a, results, n); return n; }
        public int Cast(Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, RaycastHit2D[] results, float distance = float.PositiveInfinity) => 0;
        public int Cast(Vector2 direction, ContactFilter2D contactFilter, List<RaycastHit2D> results, float distance = float.PositiveInfinity) { results.Clear(); return 0; }
        public int OverlapCollider(ContactFilter2D contactFilter, List<Collider2D> results) { results.Clear(); return 0; }
        public int GetContacts(List<ContactPoint2D> contacts) { contacts.Clear(); return 0; }
        public int GetContacts(ContactPoint2D[] contacts) => 0;
    }
}
