/*
 * Fills the cursor visual for hovering over a placed prop. It sets the base and corner colors,
 * shows a finger sprite at the cell and a highlight half the tile size, hides the border, and
 * shows a preview of the tile's sprite positioned from its offset and pivot.
 */
using UnityEngine;


namespace TalviNex.GridBuildingSystem
{
    public class OverCursorVisualData : CursorVisualData
    {
        public OverCursorVisualData(GridCursorData gridCursorController, Color color, Sprite fingerCursorSprite)
        {
            Vector3 position = gridCursorController.CellPosition;
            PropTileData tileData = gridCursorController.TileData;

            BaseCursorColor = color;

            // The three-argument Color constructor sets alpha to 1, so the corners stay opaque
            // even when color is translucent.
            CornerCursorColor = new Color(color.r, color.g, color.b);
            CornerCursorSize = GridCursorVisualConstants.CORRECTION_VALUE * 10;

            FingerCursorActive = true;
            FingerCursorSprite = fingerCursorSprite;
            FingerCursorPosition = position;

            OccupyingTileActive = true;
            OccupyingTilePosition = position;
            OccupyingTileSize = (Vector2)tileData.Size / 2;

            BorderTileActive = false;

            PreviewImageActive = true;
            PreviewImageSprite = tileData.Sprite;

            var size = PreviewImageSprite.rect.size / PreviewImageSprite.pixelsPerUnit;
            var pivot = PreviewImageSprite.pivot / PreviewImageSprite.rect.size;
            // size is the sprite size in world units and pivot is normalized. Example: a 32x16 px
            // sprite at 16 px per unit with its pivot at (16,0) px gives size (2,1) and pivot
            // (0.5,0). That adds (1,0) on top of the scaled offset.
            PreviewImagePosition = position + (Vector3)(tileData.Offset / 16 + size * pivot);
            PreviewImagePaletteMaterial = gridCursorController.PreviewPropPaletteMaterial;
        }
    }
}
