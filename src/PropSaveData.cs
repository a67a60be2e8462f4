/*
 * Serializable record of one placed prop; both instance IDs default to empty rather than null.
 */
using TalviNex.GridBuildingSystem;
using UnityEngine;

[System.Serializable]
public class PropSaveData
{
    public string PropID;
    public string InstanceID = string.Empty;
    public string ParentInstanceID = string.Empty;
    public Vector2Int Position;
    public PropRotation Rotation;
    public FunctionalPropState State;
}
