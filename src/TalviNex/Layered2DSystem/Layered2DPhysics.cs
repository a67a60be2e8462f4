/*
 * Wraps Physics2D overlap and cast queries so each one only sees colliders near a given Z. Every
 * wrapper passes the caller's filter through CreateLayeredFilter, which turns on depth filtering
 * with a band of COLLISION_DEPTH_DISTANCE around zPosition, and then forwards the call. Most
 * queries come in pairs that differ only in writing hits to a List or to an array. The
 * Layered2DCast and OverlapLayered2DCollider forms are extension methods on Collider2D and
 * Rigidbody2D. IsSameZPosition applies the same band to two plain Z values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex.Layered2DSystem
{
    public static class Layered2DPhysics
    {
        // Layered 2D Physics에서 근접YZ 차이 대한 상수값
        public const float COLLISION_DEPTH_DISTANCE = .1001f;

        /// <summary>
        /// Both ends are inclusive; with 2 as my Z, 2.1 is the same level and 2.2 is not.
        /// </summary>
        public static bool IsSameZPosition(float myZPosition, float otherZPosition) =>
            otherZPosition >= myZPosition - COLLISION_DEPTH_DISTANCE &&
            otherZPosition <= myZPosition + COLLISION_DEPTH_DISTANCE;
        
        /// <summary>
        /// Overlap against the shape of an existing collider, limited to the Z band.
        /// </summary>
        public static int OverlapCollider(float zPosition, Collider2D collider, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            // The depth settings are overwritten, so any depth range the caller put on the filter
            // is replaced rather than combined.
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapCollider(collider, contactFilter, results);
        }

        /// <summary>
        /// The array form stores no more hits than the array holds and returns that count.
        /// </summary>
        public static int OverlapCollider(float zPosition, Collider2D collider, ContactFilter2D contactFilter, Collider2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapCollider(collider, contactFilter, results);
        }

        /// <summary>
        /// Circle overlap around point, among colliders in the Z band.
        /// </summary>
        public static int OverlapCircle(float zPosition, Vector2 point, float radius, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapCircle(point, radius, contactFilter, results);
        }

        /// <summary>
        /// Same circle query, writing into a fixed array.
        /// </summary>
        public static int OverlapCircle(float zPosition, Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapCircle(point, radius, contactFilter, results);
        }

        /// <summary>
        /// Point overlap; Layered2DDynamicObject calls the List form every physics step to find
        /// stairs triggers.
        /// </summary>
        public static int OverlapPoint(float zPosition, Vector2 point, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapPoint(point, contactFilter, results);
        }

        public static int OverlapPoint(float zPosition, Vector2 point, ContactFilter2D contactFilter, Collider2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapPoint(point, contactFilter, results);
        }

        /// <summary>
        /// Box overlap; angle rotates the box in degrees.
        /// </summary>
        public static int OverlapBox(float zPosition, Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapBox(point, size, angle, contactFilter, results);
        }

        public static int OverlapBox(float zPosition, Vector2 point, Vector2 size, float angle, ContactFilter2D contactFilter, Collider2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapBox(point, size, angle, contactFilter, results);
        }

        /// <summary>
        /// Area overlap over the rectangle with opposite corners pointA and pointB.
        /// </summary>
        public static int OverlapArea(float zPosition, Vector2 pointA, Vector2 pointB, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapArea(pointA, pointB, contactFilter, results);
        }

        public static int OverlapArea(float zPosition, Vector2 pointA, Vector2 pointB, ContactFilter2D contactFilter, Collider2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapArea(pointA, pointB, contactFilter, results);
        }

        /// <summary>
        /// Capsule overlap; direction picks the capsule's long axis and angle its rotation.
        /// </summary>
        public static int OverlapCapsule(float zPosition, Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapCapsule(point, size, direction, angle, contactFilter, results);
        }

        public static int OverlapCapsule(float zPosition, Vector2 point, Vector2 size, CapsuleDirection2D direction, float angle, ContactFilter2D contactFilter, Collider2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.OverlapCapsule(point, size, direction, angle, contactFilter, results);
        }
        
        /// <summary>
        /// Extension form, called as collider.OverlapLayered2DCollider(z, filter, results), for the
        /// collider's own shape.
        /// </summary>
        public static int OverlapLayered2DCollider(this Collider2D collider, float zPosition, ContactFilter2D contactFilter, List<Collider2D> results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return collider.OverlapCollider(contactFilter, results);
        }

        public static int OverlapLayered2DCollider(this Collider2D collider, float zPosition, ContactFilter2D contactFilter, Collider2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return collider.OverlapCollider(contactFilter, results);
        }

        /// <summary>
        /// Single-hit raycast: only the filter's layerMask, minDepth and maxDepth reach
        /// Physics2D.Raycast, whether or not useLayerMask is set, and its other settings are not
        /// used. When nothing is hit, the returned hit has a null collider.
        /// </summary>
        public static RaycastHit2D Raycast(float zPosition, Vector2 origin, Vector2 direction, ContactFilter2D contactFilter, float distance)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.Raycast(origin, direction, distance, contactFilter.layerMask, contactFilter.minDepth, contactFilter.maxDepth);
        }

        /// <summary>
        /// Multi-hit raycast that applies the whole filter; distance defaults to unlimited.
        /// </summary>
        public static int Raycast(
            float zPosition,
            Vector2 origin, Vector2 direction, 
            ContactFilter2D contactFilter, 
            List<RaycastHit2D> results, 
            float distance = Mathf.Infinity)
        {
            // Unlike the single-hit form, this passes the filter itself, so trigger and other
            // filter settings apply as well.
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.Raycast(origin, direction, contactFilter, results, distance);
        }

        /// <summary>
        /// Array form; hits beyond the array's length are dropped.
        /// </summary>
        public static int Raycast(
            float zPosition,
            Vector2 origin, Vector2 direction, 
            ContactFilter2D contactFilter, 
            RaycastHit2D[] results, 
            float distance = Mathf.Infinity)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.Raycast(origin, direction, contactFilter, results, distance);
        }

        /// <summary>
        /// Box sweep from origin along direction, with angle rotating the box.
        /// </summary>
        public static int BoxCast(
            float zPosition,
            Vector2 origin, Vector2 size, float angle, Vector2 direction, 
            ContactFilter2D contactFilter, 
            List<RaycastHit2D> results, 
            float distance = Mathf.Infinity)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.BoxCast(origin, size, angle, direction, contactFilter, results, distance);
        }

        public static int BoxCast(
            float zPosition,
            Vector2 origin, Vector2 size, float angle, Vector2 direction, 
            ContactFilter2D contactFilter, 
            RaycastHit2D[] results, 
            float distance = Mathf.Infinity)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.BoxCast(origin, size, angle, direction, contactFilter, results, distance);
        }

        /// <summary>
        /// Circle sweep of radius from origin along direction.
        /// </summary>
        public static int CircleCast(
            float zPosition,
            Vector2 origin, float radius, Vector2 direction, 
            ContactFilter2D contactFilter, 
            List<RaycastHit2D> results, 
            float distance = Mathf.Infinity)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.CircleCast(origin, radius, direction, contactFilter, results, distance);
        }

        public static int CircleCast(
            float zPosition,
            Vector2 origin, float radius, Vector2 direction, 
            ContactFilter2D contactFilter, 
            RaycastHit2D[] results, 
            float distance = Mathf.Infinity)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.CircleCast(origin, radius, direction, contactFilter, results, distance);
        }
        
        /// <summary>
        /// Segment test from start to end; the segment itself sets the length, so there is no
        /// distance argument.
        /// </summary>
        public static int Linecast(float zPosition, Vector2 start, Vector2 end, ContactFilter2D contactFilter, List<RaycastHit2D> results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.Linecast(start, end, contactFilter, results);
        }

        public static int Linecast(float zPosition, Vector2 start, Vector2 end, ContactFilter2D contactFilter, RaycastHit2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.Linecast(start, end, contactFilter, results);
        }

        /// <summary>
        /// Capsule sweep: capsuleDirection is the capsule's axis, and direction is the travel.
        /// </summary>
        public static int CapsuleCast(
            float zPosition,
            Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle, Vector2 direction, 
            ContactFilter2D contactFilter, 
            List<RaycastHit2D> results, 
            float distance = Mathf.Infinity)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.CapsuleCast(origin, size, capsuleDirection, angle, direction, contactFilter, results, distance);
        }

        public static int CapsuleCast(
            float zPosition,
            Vector2 origin, Vector2 size, CapsuleDirection2D capsuleDirection, float angle, Vector2 direction, 
            ContactFilter2D contactFilter, 
            RaycastHit2D[] results, 
            float distance = Mathf.Infinity)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return Physics2D.CapsuleCast(origin, size, capsuleDirection, angle, direction, contactFilter, results, distance);
        }

        /// <summary>
        /// Sweeps this collider's shape within the Z band; ignoreSiblingColliders defaults to true,
        /// which skips colliders on the same Rigidbody2D.
        /// </summary>
        public static int Layered2DCast(
            this Collider2D collider,
            float zPosition,
            Vector2 direction,
            ContactFilter2D contactFilter,
            List<RaycastHit2D> results,
            float distance = Mathf.Infinity,
            bool ignoreSiblingColliders = true)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return collider.Cast(direction, contactFilter, results, distance, ignoreSiblingColliders);
        }
        
        /// <summary>
        /// Array form; sibling colliders are skipped by default here too.
        /// </summary>
        public static int Layered2DCast(
            this Collider2D collider,
            float zPosition,
            Vector2 direction,
            ContactFilter2D contactFilter,
            RaycastHit2D[] results,
            float distance = Mathf.Infinity,
            bool ignoreSiblingColliders = true)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return collider.Cast(direction, contactFilter, results, distance, ignoreSiblingColliders);
        }
        
        /// <summary>
        /// Sweeps every collider on this Rigidbody2D; distance defaults to float.MaxValue here, not
        /// Mathf.Infinity as in the static casts.
        /// </summary>
        public static int Layered2DCast(
            this Rigidbody2D self,
            float zPosition,
            Vector2 direction, 
            ContactFilter2D contactFilter, 
            List<RaycastHit2D> results,
            float distance = float.MaxValue)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return self.Cast(direction, contactFilter, results, distance);
        }

        /// <summary>
        /// Array form of the Rigidbody2D sweep, with the same float.MaxValue default.
        /// </summary>
        public static int Layered2DCast(
            this Rigidbody2D self,
            float zPosition,
            Vector2 direction, 
            ContactFilter2D contactFilter, 
            RaycastHit2D[] results,
            float distance = float.MaxValue)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return self.Cast(direction, contactFilter, results, distance);
        }

        /// <summary>
        /// Omits distance so Rigidbody2D.Cast uses its own default range.
        /// </summary>
        public static int Layered2DCast(
            this Rigidbody2D self,
            float zPosition,
            Vector2 direction,
            ContactFilter2D contactFilter,
            RaycastHit2D[] results)
        {
            contactFilter = CreateLayeredFilter(contactFilter, zPosition);
            return self.Cast(direction, contactFilter, results);
        }

        /// <summary>
        /// Overloads without a filter start from a default ContactFilter2D, so the Z band is the
        /// only restriction this code adds.
        /// </summary>
        public static int Layered2DCast(
            this Rigidbody2D self,
            float zPosition,
            Vector2 direction, 
            List<RaycastHit2D> results,
            float distance = float.MaxValue)
        {
            // The default filter has useDepth off, but the called overload turns it on through
            // CreateLayeredFilter.
            return Layered2DCast(self, zPosition, direction, new ContactFilter2D(), results, distance);
        }

        /// <summary>
        /// Array counterpart of the filter-free overload above.
        /// </summary>
        public static int Layered2DCast(
            this Rigidbody2D self,
            float zPosition,
            Vector2 direction, 
            RaycastHit2D[] results,
            float distance = float.MaxValue)
        {
            return Layered2DCast(self, zPosition, direction, new ContactFilter2D(), results, distance);
        }

        /// <summary>
        /// Forwards to the array overload that omits distance.
        /// </summary>
        public static int Layered2DCast(
            this Rigidbody2D self,
            float zPosition,
            Vector2 direction,
            RaycastHit2D[] results)
        {
            return Layered2DCast(self, zPosition, direction, new ContactFilter2D(), results);
        }

        /// <summary>
        /// Returns a changed copy with useDepth on and every other field kept. Example: zPosition 2
        /// gives minDepth 1.8999 and maxDepth 2.1001.
        /// </summary>
        public static ContactFilter2D CreateLayeredFilter(ContactFilter2D contactFilter, float zPosition)
        {
            // ContactFilter2D는 구조체이기 때문에 참조를 넘길 수 없다.
            contactFilter.useDepth = true;

            // Depth 설정
            contactFilter.minDepth = zPosition - COLLISION_DEPTH_DISTANCE;
            // Depth in ContactFilter2D is the colliders' Z coordinate, so this band selects
            // colliders by Z.
            contactFilter.maxDepth = zPosition + COLLISION_DEPTH_DISTANCE;

            return contactFilter;
        }
    }
}
