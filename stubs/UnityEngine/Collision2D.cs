// Stand-in for UnityEngine.Collision2D (Unity Physics2D module): the data handed to OnCollision*2D.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collision2D
    {
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Rigidbody2D otherRigidbody => otherCollider != null ? otherCollider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Vector2 relativeVelocity { get; set; }
        /// <summary>
        /// enabled is always true here; in Unity it is false when an effector has disabled the
        /// collision response.
        /// </summary>
        public bool enabled => true;
        public int contactCount => contacts.Length;
        public ContactPoint2D GetContact(int index) => contacts[index];
        public int GetContacts(ContactPoint2D[] contacts) { int n = System.Math.Min(contacts.Length, this.contacts.Length); System.Array.Copy(this.contacts, contacts, n); return n; }
        public int GetContacts(List<ContactPoint2D> contacts) { contacts.Clear(); contacts.AddRange(this.contacts); return contacts.Count; }
    }
}
