/*
 * Applies a CursorVisualData to the cursor's sprite renderers: corner frame, finger pointer,
 * occupying area, border area and prop preview. UpdateCursorVisual stores its arguments in fields,
 * then runs one setter per part, and each setter reads those fields back. Every setter except the
 * corner one first enables or disables its renderer and writes sprite, color, size and position
 * only when the part is active, so hidden parts keep their old values. Positions from
 * HoldingPropCursorVisualData go to local offsets from the parent; other data is placed in world
 * space.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    //GridCursorVisualData에 따라 커서의 구성요소를 업데이트 합니다.
    public class CursorVisualUpdater
    {
        /// <summary>
        /// These hold the arguments of the latest call so the private setters can share them; every
        /// call overwrites them.
        /// </summary>
        private CursorVisualSpriteRenderer _cursorVisualSpriteRenderer;
        private CursorVisualData _cursorVisualData;

        /// <summary>
        /// Created on first use and reused by every later update instead of allocating a new block
        /// each time.
        /// </summary>
        private MaterialPropertyBlock _previewMaterialPropertyBlock;

        /// <summary>
        /// Needs visual data built for the current state; a null data argument makes the first
        /// setter throw.
        /// </summary>
        public void UpdateCursorVisual(CursorVisualData cursorVisualData, CursorVisualSpriteRenderer cursorVisualSpriteRenderer)
        {
            _cursorVisualData = cursorVisualData;
            _cursorVisualSpriteRenderer = cursorVisualSpriteRenderer;

            SetCornerCursorVisual();
            SetFingerCursorVisual();
            SetOccupyingTileVisual();
            SetBorderTileVisual();
            SetPreviewImage();
        }

        private void SetCornerCursorVisual()
        {
            // The corner frame has no active flag, so it is recolored and resized on every update,
            // including the normal state.
            _cursorVisualSpriteRenderer.CursorImage.color = _cursorVisualData.CornerCursorColor;
            _cursorVisualSpriteRenderer.CursorImage.size = _cursorVisualData.CornerCursorSize;
        }

        private void SetFingerCursorVisual()
        {
            var active = _cursorVisualData.FingerCursorActive;
            _cursorVisualSpriteRenderer.FingerCursorImage.enabled = active;
            if (active)
            {
                _cursorVisualSpriteRenderer.FingerCursorImage.sprite = _cursorVisualData.FingerCursorSprite;
                // Holding data gives positions relative to the cursor (zero for the finger), so
                // they go to localPosition and the part moves with the cursor. Child-prop data
                // holds world coordinates and uses position.
                if (_cursorVisualData is HoldingPropCursorVisualData)
                {
                    _cursorVisualSpriteRenderer.FingerCursorImage.transform.localPosition = _cursorVisualData.FingerCursorPosition;
                }
                else
                {
                    _cursorVisualSpriteRenderer.FingerCursorImage.transform.position = _cursorVisualData.FingerCursorPosition;
                }
            }
        }

        private void SetOccupyingTileVisual()
        {
            var active = _cursorVisualData.OccupyingTileActive;
            _cursorVisualSpriteRenderer.OccupyingTileArea.enabled = _cursorVisualData.OccupyingTileActive;
            if (active)
            {
                _cursorVisualSpriteRenderer.OccupyingTileArea.color = _cursorVisualData.BaseCursorColor;
                _cursorVisualSpriteRenderer.OccupyingTileArea.size = _cursorVisualData.OccupyingTileSize;

                if (_cursorVisualData is HoldingPropCursorVisualData)
                {
                    _cursorVisualSpriteRenderer.OccupyingTileArea.transform.localPosition = _cursorVisualData.OccupyingTilePosition;
                }
                else
                {
                    _cursorVisualSpriteRenderer.OccupyingTileArea.transform.position = _cursorVisualData.OccupyingTilePosition;
                }
            }
        }

        private void SetBorderTileVisual()
        {
            var active = _cursorVisualData.BorderTileActive;
            _cursorVisualSpriteRenderer.BorderTileArea.enabled = active;
            if (active)
            {
                // Unlike the other parts, the border area is always placed with a world position.
                _cursorVisualSpriteRenderer.BorderTileArea.transform.position = _cursorVisualData.BorderTilePosition;
                _cursorVisualSpriteRenderer.BorderTileArea.color = _cursorVisualData.BaseCursorColor;
                _cursorVisualSpriteRenderer.BorderTileArea.size = _cursorVisualData.BorderTileSize;
            }
        }

        private void SetPreviewImage()
        {
            var active = _cursorVisualData.PreviewImageActive;
            var previewRenderer = _cursorVisualSpriteRenderer.PreviewImage;
            previewRenderer.enabled = active;
            if (active)
            {
                _previewMaterialPropertyBlock ??= new MaterialPropertyBlock();
                // Reading the renderer's current block first keeps any other properties already on
                // it; only the seven remap colors are then overwritten.
                previewRenderer.GetPropertyBlock(_previewMaterialPropertyBlock);

                if (_cursorVisualData.PreviewImagePaletteMaterial)
                {
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Red",
                                                           _cursorVisualData.PreviewImagePaletteMaterial.GetColor("_RemapColor_Red"));
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Yellow",
                                                           _cursorVisualData.PreviewImagePaletteMaterial.GetColor("_RemapColor_Yellow"));
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Green",
                                                           _cursorVisualData.PreviewImagePaletteMaterial.GetColor("_RemapColor_Green"));
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Cyan",
                                                           _cursorVisualData.PreviewImagePaletteMaterial.GetColor("_RemapColor_Cyan"));
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Blue",
                                                           _cursorVisualData.PreviewImagePaletteMaterial.GetColor("_RemapColor_Blue"));
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Magenta",
                                                           _cursorVisualData.PreviewImagePaletteMaterial.GetColor("_RemapColor_Magenta"));
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_White",
                                                           _cursorVisualData.PreviewImagePaletteMaterial.GetColor("_RemapColor_White"));
                }
                else
                {
                    // Without a palette material, every remap color becomes Color.black * 0.5f.
                    // That scales all four channels, giving (0, 0, 0, 0.5), a half-transparent
                    // black.
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Red", Color.black * 0.5f);
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Yellow", Color.black * 0.5f);
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Green", Color.black * 0.5f);
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Cyan", Color.black * 0.5f);
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Blue", Color.black * 0.5f);
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_Magenta", Color.black * 0.5f);
                    _previewMaterialPropertyBlock.SetColor("_RemapColor_White", Color.black * 0.5f);
                }

                // Writing the block back overrides the colors for this renderer only, leaving the
                // shared material asset unmodified.
                previewRenderer.SetPropertyBlock(_previewMaterialPropertyBlock);

                previewRenderer.sprite = _cursorVisualData.PreviewImageSprite;
                if (_cursorVisualData is HoldingPropCursorVisualData)
                {
                    previewRenderer.transform.localPosition = _cursorVisualData.PreviewImagePosition;
                }
                else
                {
                    previewRenderer.transform.position = _cursorVisualData.PreviewImagePosition;
                }
            }
        }
    }
}
