/*
 * Lifts the prop at a cell off the grid into the cursor's hand and can put it back. Execute reads
 * the PropState at the cell and finds the prop's tile on the tilemap for its region. It then
 * remembers the state and instance ID, sends the prop object a save message, hands the prop to the
 * cursor with its rotation, storability and instance ID, and displaces it from the grid. Undo
 * empties the hand, moves the cursor back to the command's cell and places the remembered state
 * again.
 */
using UnityEngine;
using UnityEngine.Tilemaps;


namespace TalviNex.GridBuildingSystem
{
    public class PickCommand : GridCursorOperationCommand
    {
        private PropState _originalState;
        private string _placedPropInstanceID = "";

        public PickCommand(GridCursor gridCursor, GridSpace gridSpace, Vector2Int position) : base(gridCursor, gridSpace, position)
        {

        }

        public override bool Execute()
        {
            PropState? propState = _gridSpace.GetPropState(_position);
            if (propState.HasValue)
            {
                PropDatabase.TryGet<PropData>(propState.Value.PropID, out var propData);
                _gridSpace.GetTilemapFromRegion(propData.Region, out var propTilemap);
                PropTile propTile = _gridSpace.GetPropTileAtPosition(propState.Value, propTilemap);

                _originalState = propState.Value;
                _placedPropInstanceID = propTile.PropObject.InstanceID;

                // 타일맵에서 배치되었던 프롭 제거
                if (PropDatabase.TryGet<PropData>(_originalState.PropID, out var data))
                {
                    // The save message is sent before Displace, while the prop is still on the
                    // tilemap.
                    propTile.PropObject.SendSaveMessage();

                    _gridCursor.SetHoldingPropData(data, _originalState.Rotation, propTile.PropObject.IsStorable, propTile.PropObject.InstanceID);
                    _gridSpace.Displace(propTile, propData, propTilemap);
                    return true;
                }
                return false;
            }
            return false;
        }

        public override void Undo()
        {
            _gridCursor.SetHoldingPropData(null);
            // The cursor returns to the pressed cell, not to the prop Position that
            // OnPressActionKey snapped it to.
            _gridCursor.CellPosition = _position;
            // Passes the remembered instance ID back to Place together with the original state.
            _gridSpace.Place(_originalState, _placedPropInstanceID);
        }
    }
}
