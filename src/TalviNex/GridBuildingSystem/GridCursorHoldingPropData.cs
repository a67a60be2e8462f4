/*
 * Holds what the cursor carries: the prop, its facing, whether it may go back to the inventory,
 * and its instance ID. A null PropData means the hand is empty.
 */
namespace TalviNex.GridBuildingSystem
{
    public class GridCursorHoldingPropData
    {
        public PropData PropData;
        public PropRotation Direction;
        public bool IsStorable;
        public string InstanceID;
        public bool IsRotatable;

        public void SetProp(PropData propData, PropRotation direction, bool isStorable = true, string instanceID = "")
        {
            PropData = propData;
            Direction = direction;
            IsStorable = isStorable;
            InstanceID = instanceID;

            // A null prop or a null Tiles array makes the lifted comparison false, so such a hand
            // is not rotatable.
            IsRotatable = propData?.Tiles?.Length > 1;
        }

        public void Rotate(int direction)
        {
            // A positive direction turns forward, and zero or a negative value turns backward.
            // PropData must be set before calling this.
            if (direction > 0)
            {
                Direction = PropData.GetNextRotation(Direction);
            }
            else
            {
                Direction = PropData.GetPreviousRotation(Direction);
            }
        }
    }
}
