/*
 * Serializable snapshot of a prop's id, grid position and rotation, copied from any IPropScheme
 * such as a PropTile or its child.
 */
using UnityEngine;
using System;

namespace TalviNex.GridBuildingSystem
{
    [Serializable]
    public struct PropState
    {
        public string PropID;
        public Vector2Int Position;
        public PropRotation Rotation;
        public PropState(IPropScheme prop)
        {
            PropID = prop.PropID;
            Position = prop.Position;
            Rotation = prop.Rotation;
        }
    }
}
