// Stand-in for UnityEngine.ContactPoint2D (Unity Physics2D module): one contact of a 2D collision.
namespace UnityEngine
{
    public struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public float separation { get; set; }
        public float normalImpulse { get; set; }
        public float tangentImpulse { get; set; }
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        /// <summary>
        /// Always true here; Unity reports false for a contact whose response an effector disabled.
        /// </summary>
        public bool enabled => true;
    }
}
