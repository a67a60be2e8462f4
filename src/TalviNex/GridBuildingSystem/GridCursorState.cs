/*
 * Classifies the cursor into a CursorState from two facts: whether it holds a prop, and what
 * already sits in the cell under it. GetCursorState looks up the placed tile and its data, then
 * CheckCursorState picks the state. While holding, CanPlace decides first, so a blocked cell is
 * always Block whatever lies under it.
 */
namespace TalviNex.GridBuildingSystem
{
    public static class GridCursorState
    {
        public static CursorState GetCursorState(GridCursor gridCursor)
        {
            // alreadyPlacedPropData is read only when alreadyPlacedProp is present, guarded by the
            // && in the holding branch.
            var alreadyPlacedProp = gridCursor.GridSpace.GetAlreadyPlacedProp(gridCursor.CellPosition, out var alreadyPlacedPropData);
            
            return CheckCursorState(gridCursor, alreadyPlacedProp, alreadyPlacedPropData);
        }

        private static CursorState CheckCursorState(GridCursor gridCursor, PropTile alreadyPlacedProp, PropData alreadyPlacedPropData)
        {
            var holdingPropData = gridCursor.HoldingPropData;    
            
            // 플레이어는 Prop을 들고 있지 않음
            if (!holdingPropData.PropData)
            {
                // 그리고 타일맵 상에 Prop이 없는 곳이면 Normal
                if (!alreadyPlacedProp)
                {
                    return CursorState.Normal;
                }
                else
                {
                    // 이미 배치되었는데 Child가 없으면 Over
                    if (!alreadyPlacedProp.HasChild)
                    {
                        return CursorState.Over;
                    }
                    // Child가 있으면 OverChild
                    else
                    {
                        return CursorState.OverChild;
                    }
                }
            }
            else
            {
                // 플레이어는 Prop을 들고 있으며 배치할 수 있는 빈 땅이라면 Holding
                if (gridCursor.GridSpace.CanPlace(holdingPropData.PropData.ID, gridCursor.CellPosition, holdingPropData.Direction))
                {
                    // HoldingChild needs all three conditions: a placed tile under the cursor, a
                    // non-zero Region in that tile's data, and a held prop with the Child
                    // attribute. Any other placeable cell is plain Holding.
                    if (alreadyPlacedProp && alreadyPlacedPropData.Region != 0 && holdingPropData.PropData.Attributes == PropData.Attribute.Child)
                    {
                        return CursorState.HoldingChild;
                    }
                    else
                    {
                        return CursorState.Holding;
                    }
                }
                else // 플레이어가 Prop을 들고 있는데 배치할 수 없다면 Block
                { 
                    return CursorState.Block;
                }
            }
        }
    }
}
