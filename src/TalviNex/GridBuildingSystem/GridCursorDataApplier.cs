/*
 * Fills one reused GridCursorData for the cursor's current cell and state. GetCursorDataByState
 * first looks up the prop state and the placed prop, with its PropData, at the cursor cell and
 * caches them in fields. The state switch then copies tile data, world positions and palette
 * material, either from that placed prop or from the held prop. The same instance is returned
 * every time and each state sets only some properties, so values from an earlier state remain in
 * properties the current state does not touch.
 */
using TalviNex.GridBuildingSystem.Utility;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    //커서의 상태에 따라 커서그래픽을 담당하는 GridCursorVisual에게 자신의 정보를 전달해주는 클래스입니다. 
    public class GridCursorDataApplier : MonoBehaviour
    {
        [SerializeField] private GridCursor _gridCursor;

        /// <summary>
        /// Lookup results for the cursor cell, refreshed at the start of each GetCursorDataByState
        /// call and read by the switch and the helpers.
        /// </summary>
        private PropState? _alreadyPlacedPropState;
        private PropData _alreadyPlacedPropData;
        private  PropTile _alreadyPlacedProp;

        private  Grid _grid => _gridCursor.Grid;
        private  GridSpace _gridSpace => _gridCursor.GridSpace;

        /// <summary>
        /// One instance for the component's lifetime; callers get this same object and should read
        /// it before the next call changes it.
        /// </summary>
        private readonly GridCursorData _gridCursorData = new();

        //커서의 상태에 따라 데이터를 반환합니다.
        public GridCursorData GetCursorDataByState(CursorState cursorState, GridCursorHoldingPropData holdingPropData)
        {
            _alreadyPlacedPropState = _gridSpace.GetPropState(_gridCursor.CellPosition);
            _alreadyPlacedProp = _gridSpace.GetAlreadyPlacedProp(_gridCursor.CellPosition, out _alreadyPlacedPropData);
            
            SetCursorDataByState(cursorState, holdingPropData);
            return _gridCursorData;
        }
        
        private void SetCursorDataByState(CursorState cursorState, GridCursorHoldingPropData holdingPropData)
        {
            switch (cursorState)
            {
                case CursorState.Normal:
                    {
                        break;
                    }
                case CursorState.Over:
                    {
                        _gridCursorData.TileData = _alreadyPlacedProp.TileData;
                        _gridCursorData.CellPosition = GetCellPosition(_gridSpace.GetPropState(_gridCursor.CellPosition));
                        _gridCursorData.PreviewPropPaletteMaterial = _alreadyPlacedPropData.PaletteMaterial;
                        break;
                    }
                case CursorState.OverChild:
                    {
                        _gridCursorData.TileData = _alreadyPlacedProp.TileData;
                        _gridCursorData.CellPosition = GetCellPosition(_alreadyPlacedPropState);
                        // Uses the PropData found at the cell with the rotation stored in its prop
                        // state; without a prop state, the previous ChildTileData is kept.
                        if (_alreadyPlacedPropState.HasValue)
                        {
                            _gridCursorData.ChildTileData = _alreadyPlacedPropData.GetTileData(_alreadyPlacedPropState.Value.Rotation);
                        }
                        _gridCursorData.ChildPosition = GetChildPosition(_alreadyPlacedPropData, _alreadyPlacedProp);
                        _gridCursorData.PreviewPropPaletteMaterial = _alreadyPlacedPropData.PaletteMaterial;
                        break;
                    }
                case CursorState.Holding:
                    {
                        // Holding and Block take the held prop's tile data for its current
                        // direction and leave CellPosition alone; the holding visual data does not
                        // read it.
                        _gridCursorData.TileData = holdingPropData.PropData.GetTileData(holdingPropData.Direction);
                        _gridCursorData.PreviewPropPaletteMaterial = holdingPropData.PropData.PaletteMaterial;
                        break;
                    }
                case CursorState.HoldingChild:
                    {
                        _gridCursorData.TileData = _alreadyPlacedProp.TileData;
                        _gridCursorData.CellPosition = GetCellPosition(_alreadyPlacedPropState);
                        _gridCursorData.ChildTileData = holdingPropData.PropData.GetTileData(holdingPropData.Direction);
                        _gridCursorData.ChildPosition = GetChildPosition(_alreadyPlacedPropData, _alreadyPlacedProp);
                        _gridCursorData.PreviewPropPaletteMaterial = holdingPropData.PropData.PaletteMaterial;
                        break;
                    }
                case CursorState.Block:
                    {
                        _gridCursorData.TileData = holdingPropData.PropData.GetTileData(holdingPropData.Direction);
                        _gridCursorData.PreviewPropPaletteMaterial = holdingPropData.PropData.PaletteMaterial;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the world position of ChildTransform on the object that the region's tilemap
        /// instantiated at the placed prop's cell. Returns Vector3.zero when the region has no
        /// tilemap or nothing is instantiated there.
        /// </summary>
        private Vector3 GetChildPosition(PropData propData, PropTile alreadyExistProp)
        {
            _gridSpace.GetTilemapFromRegion(propData.Region, out var tilemap);
            if (tilemap == null)
            {
                return default;
            }

            var instantiatedObject = tilemap.GetInstantiatedObject(alreadyExistProp.Position.ToVector3Int());
            if (instantiatedObject == null)
            {
                return default;
            }

            return instantiatedObject.GetComponent<PropObject>().ChildTransform.position;
        }

        private Vector3 GetCellPosition(PropState? propState)
        {
            if (!propState.HasValue)
            {
                return default;
            }

            // The state's x and y become a cell with z = 0, which Grid.CellToWorld converts to
            // world space; with no state, the result is Vector3.zero.
            var cellPosition = new Vector3Int(propState.Value.Position.x, propState.Value.Position.y, 0);
            return _grid.CellToWorld(cellPosition);
        }
    }
}
