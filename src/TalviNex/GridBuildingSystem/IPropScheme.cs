/*
 * Read-only view of a placed prop; GridSpace.Place returns its result as this interface.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public interface IPropScheme
    {
        string PropID { get; }
        PropObject PropObject { get; }
        Vector2Int Position { get; }
        PropRotation Rotation { get; }
    }
    
}
