/*
 * Places the held prop at the command's cell when GridSpace.CanPlace allows it in the held
 * direction, passing the held instance ID. It then raises the placed event with the prop's ID.
 * Execute returns false when nothing is held or the spot is blocked. Undo does nothing, and
 * GridCursor clears LastCommand after a successful place.
 */
using UnityEngine;


namespace TalviNex.GridBuildingSystem
{
    public class PlaceCommand : GridCursorOperationCommand
    {
        public PlaceCommand(GridCursor gridCursor, GridSpace gridSpace, Vector2Int position) : base(gridCursor, gridSpace, position)
        {
        }

        public override bool Execute()
        {
            if (_gridCursor.HoldingPropData.PropData != null)
            {
                var gridBuildingAssetID = _gridCursor.HoldingPropData.PropData.ID;
                if (_gridSpace.CanPlace(gridBuildingAssetID, _position, _gridCursor.HoldingPropData.Direction))
                {
                    _gridSpace.Place(gridBuildingAssetID, _position, _gridCursor.HoldingPropData.Direction, _gridCursor.HoldingPropData.InstanceID);
                    GridSpaceEventHandler.InvokeGridBuildingAssetPlacedEvent(gridBuildingAssetID);
                    
                    return true;
                }
            }
            return false;
        }

        public override void Undo()
        {
            //do nothing
        }
    }
}
