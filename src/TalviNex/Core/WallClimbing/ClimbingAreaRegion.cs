/*
 * Base component for baked climbing regions: a trigger polygon on a static body that records its
 * ClimbingArea.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.Core.WallClimbing
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(PolygonCollider2D))]
    public class ClimbingAreaRegion : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the earlier backing-field names.
        /// </summary>
        [SerializeField] [FormerlySerializedAs("<_area>k__BackingField")]
        public ClimbingArea Area;

        [field: SerializeField]
        [field: FormerlySerializedAs("<_rigidbody>k__BackingField")]
        public Rigidbody2D Rigidbody { get; private set; }

        [field: SerializeField]
        [field: FormerlySerializedAs("<_collider>k__BackingField")]
        public PolygonCollider2D Collider { get; private set; }

        protected void OnValidate()
        {
            // References are refetched when missing or found on another object, then the body is
            // made static and the collider a trigger.
            if (!Rigidbody || Rigidbody.transform != transform)
                Rigidbody = GetComponent<Rigidbody2D>();

            if (!Collider || Collider.transform != transform)
                Collider = GetComponent<PolygonCollider2D>();

            Rigidbody.bodyType = RigidbodyType2D.Static;
            Collider.isTrigger = true;
        }

        public void SetColliderPath(Vector2[] pathPoints)
        {
            // Only the first path is replaced.
            Collider.SetPath(0, pathPoints);
        }
    }
}
