/*
 * Lays out the cursor for a child prop slot in world coordinates. The border frames the parent
 * tile's area at its cell, while the occupying area, finger and preview sit around the child
 * anchor. For a (2, 2) child tile at anchor (5, 3, 0), the occupying area is 1 by 1 at (4.5, 2.5),
 * the finger is near (4.33, 2.33) and the preview is at (5, 3, 0). The Vector2 casts drop z for
 * the finger and occupying positions.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class HoldingChildPropCursorVisualData : CursorVisualData
    {
        public HoldingChildPropCursorVisualData(GridCursorData gridCursorController, Color color, Sprite fingerCursorSprite)
        {
            var cellPosition = gridCursorController.CellPosition;
            var tileData = gridCursorController.TileData;
            var childInstancePosition = gridCursorController.ChildPosition;
            var childTileData = gridCursorController.ChildTileData;

            BaseCursorColor = color;

            CornerCursorColor = new Color(color.r, color.g, color.b);
            CornerCursorSize = GridCursorVisualConstants.CORRECTION_VALUE * 10;

            FingerCursorActive = true;
            FingerCursorSprite = fingerCursorSprite;
            FingerCursorPosition = (Vector2)childInstancePosition - (Vector2)childTileData.Size / 3f;

            OccupyingTileActive = true;
            OccupyingTileSize = (Vector2)childTileData.Size / 2;
            OccupyingTilePosition = (Vector2)childInstancePosition - (Vector2)childTileData.Size / 4f;

            BorderTileActive = true;
            BorderTileSize = (Vector2)tileData.Size / 2;
            BorderTilePosition = cellPosition;

            PreviewImageActive = true;
            PreviewImageSprite = childTileData.Sprite;
            PreviewImagePosition = childInstancePosition;

            PreviewImagePaletteMaterial = gridCursorController.PreviewPropPaletteMaterial;
        }
    }
}
