using UnityEngine;

namespace TalviNex.Core.WallClimbing
{
    /// <summary>
    /// A capsule collider's shape kept in its owner's local space (centre, and the middles of its top and bottom
    /// edges), so the climber can measure with it while the collider is disabled or resized.
    /// </summary>
    public class CachedCapsuleColliderInfo
    {
        public Vector2 Offset { get; }
        public Vector2 Size { get; }
        public CapsuleDirection2D Direction { get; }

        /// <summary>
        /// Middle of the top edge.
        /// </summary>
        public Vector2 Top { get; }

        /// <summary>
        /// Middle of the bottom edge.
        /// </summary>
        public Vector2 Bottom { get; }

        public CachedCapsuleColliderInfo(CapsuleCollider2D collider)
        {
            if (collider == null)
                return;

            Offset = collider.offset;
            Size = collider.size;
            Direction = collider.direction;
            Top = Offset + Vector2.up * (Size.y * 0.5f);
            Bottom = Offset + Vector2.down * (Size.y * 0.5f);
        }

        /// <summary>
        /// Gives the collider this cached shape.
        /// </summary>
        public void Apply(CapsuleCollider2D collider)
        {
            collider.offset = Offset;
            collider.size = Size;
            collider.direction = Direction;
        }
    }
}
