/*
 * Immutable record of a child prop placed on a PropTile, holding its id, the parent's grid
 * position, its rotation and its spawned PropObject.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class PropTileChild : IPropScheme
    {
        public string PropID { get; }
        public Vector2Int Position { get; }
        public PropRotation Rotation { get; }
        public PropObject PropObject { get; }
        public PropTileChild(string id, Vector2Int position, PropRotation rotation, PropObject propObject)
        {
            PropID = id;
            Position = position;
            Rotation = rotation;
            PropObject = propObject;
        }
    }
}
