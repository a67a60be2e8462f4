/*
 * Lays out the cursor for a held prop, with positions relative to the cursor. The finger and
 * occupying area sit at zero, the border is hidden, and the preview is offset by the tile offset
 * plus the sprite's pivot in units. A 32 by 16 pixel sprite at 16 pixels per unit with pivot (16,
 * 0) and zero offset gives size (2, 1), pivot (0.5, 0) and preview (1, 0). A (4, 2) tile gives
 * corner size (2.125, 1.125).
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class HoldingPropCursorVisualData : CursorVisualData
    {
        public HoldingPropCursorVisualData(GridCursorData gridCursorController, Color color, Sprite fingerCursorSprite)
        {
            var tileData = gridCursorController.TileData;

            BaseCursorColor = color;

            CornerCursorColor = new Color(color.r, color.g, color.b);
            CornerCursorSize = ((Vector2)tileData.Size / 2) + (GridCursorVisualConstants.CORRECTION_VALUE * 2); //frame이미지가 커서영역보다 조금 큼

            FingerCursorActive = true;
            FingerCursorSprite = fingerCursorSprite;
            FingerCursorPosition = Vector3.zero;

            OccupyingTileActive = true;
            OccupyingTileSize = (Vector2)tileData.Size / 2;
            OccupyingTilePosition = Vector3.zero;

            BorderTileActive = false;

            PreviewImageActive = true;
            PreviewImageSprite = tileData.Sprite;

            var size = PreviewImageSprite.rect.size / PreviewImageSprite.pixelsPerUnit;
            var pivot = PreviewImageSprite.pivot / PreviewImageSprite.rect.size;
            PreviewImagePosition = ((Vector2)tileData.Offset / 16) + (size * pivot);

            PreviewImagePaletteMaterial = gridCursorController.PreviewPropPaletteMaterial;
        }
    }
}
