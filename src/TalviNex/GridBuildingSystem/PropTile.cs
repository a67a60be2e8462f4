/*
 * A tilemap tile that stands for a placed prop. It tells the tilemap to spawn the prop prefab for
 * its rotation and remembers the spawned PropObject and at most one child prop. SetUp must run
 * before GetTileData, Rotation or GetBounds, since they all read TileData. Child placement goes
 * through PropObject, so PropObject must be set before AddChild or RemoveChild.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.GridBuildingSystem
{
    public class PropTile : TileBase, IPropScheme
    {
        public string PropID { get; private set; }
        public PropTileData TileData { get; private set; }
        public Vector2Int Position { get; private set; }
        public PropRotation Rotation => TileData.Direction;
        public PropTileChild Child { get; private set; }
        public bool HasChild => Child != null;
        public PropObject PropObject { get; set; }
        #region TileBase
        /// <summary>
        /// Only the spawned GameObject is set; the sprite and the other fields of tileData are left
        /// as the tilemap passed them.
        /// </summary>
        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.gameObject = TileData.PropPrefab;
        }
        #endregion TileBase
        /// <summary>
        /// Wraps this tile in a separate Ptr tile instance that holds a reference back to it.
        /// </summary>
        internal Ptr CreatePtr()
        {
            var instance = CreateInstance<Ptr>();
            instance.Ref = this;
            return instance;
        }
        public void SetUp(PropData propData, Vector2Int position, PropRotation rotation)
        {
            PropID = propData.ID;
            TileData = propData.GetTileData(rotation);
            Position = position;
        }
        public BoundsInt GetBounds()
        {
            return TileData.GetBounds(Position);
        }
        /// <summary>
        /// A child must be a Child prop, the parent a Parent prop, and the
        /// parent can hold only one child.
        /// </summary>
        public bool CanAddChild(PropData child)
        {
            // The cheap flag check comes before the database lookup; a parent id missing from
            // PropDatabase also refuses the child.
            if (!child.Attributes.HasFlag(PropData.Attribute.Child))
            {
                return false;
            }
            if (!PropDatabase.TryGet(PropID, out PropData propData))
            {
                return false;
            }
            if (!propData.Attributes.HasFlag(PropData.Attribute.Parent))
            {
                return false;
            }
            return !HasChild;
        }
        public IPropScheme AddChild(Tilemap tilemap, string childPropID, PropRotation rotation, string instanceID)
        {
            // For a null or empty child id, logs and returns null without creating anything. The
            // child shares the parent's Position.
            if (string.IsNullOrEmpty(childPropID))
            {
                Debug.LogWarning("[PropTile] Child PropID가 비어있습니다.");
                return null;
            }
            var propObject = PropObject.AddChild(Position, childPropID, rotation, instanceID);
            Child = new PropTileChild(childPropID, Position, rotation, propObject);
            return Child;
        }
        public void RemoveChild()
        {
            Child = null;
            PropObject.RemoveChild();
        }
        /// <summary>
        /// When a child is present, its state is reported instead of the parent's.
        /// </summary>
        public PropState GetPropStateSelfOrChild()
        {
            IPropScheme prop;
            if (HasChild)
                prop = Child;
            else
                prop = this;
            return new PropState(prop);
        }
        #region Ptr
        internal class Ptr : TileBase
        {
            public PropTile Ref { get; internal set; }
        }
        #endregion Ptr
    }
}
