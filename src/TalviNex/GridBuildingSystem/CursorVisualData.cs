/*
 * Turns a cursor state into a CursorVisualData object that says, for each cursor part, whether it
 * is shown and what sprite, color, size and position it has. The factory picks one subclass per
 * state along with a color and a finger sprite. The subclass constructor then derives the geometry
 * from the GridCursorData it is given.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public static class CursorVisualDataFactory
    {
        //커서 상태에 따라 데이터를 반환합니다.
        public static CursorVisualData GetCursorVisualDataByState(CursorState cursorState, GridCursorData gridCursorData, CursorColor cursorColor,
                                                                  FingerCursorSprite fingerCursorSprite)
        {
            // Some classes are shared across states. OverChild and HoldingChild both build
            // HoldingChildPropCursorVisualData and differ only in color and finger sprite. Block
            // reuses the holding layout with BlockColor instead of CanPlaceColor. Unlisted states
            // yield null.
            return cursorState switch
            {
                CursorState.Normal => new NormalCursorVisualData(cursorColor.NormalColor),
                CursorState.Over => new OverCursorVisualData(gridCursorData, cursorColor.NormalColor, fingerCursorSprite.OverFingerCursorSprite),
                CursorState.OverChild => new HoldingChildPropCursorVisualData(gridCursorData, cursorColor.NormalColor,
                                                                              fingerCursorSprite.OverFingerCursorSprite),
                CursorState.Holding => new HoldingPropCursorVisualData(gridCursorData, cursorColor.CanPlaceColor,
                                                                       fingerCursorSprite.HoldingFingerCursorSprite),
                CursorState.HoldingChild => new HoldingChildPropCursorVisualData(gridCursorData, cursorColor.CanPlaceColor,
                                                                                 fingerCursorSprite.HoldingFingerCursorSprite),
                CursorState.Block => new HoldingPropCursorVisualData(gridCursorData, cursorColor.BlockColor,
                                                                     fingerCursorSprite.HoldingFingerCursorSprite),
                _ => null
            };
        }
    }

    //커서의 구성요소의 정보를 담고 있습니다.
    public abstract class CursorVisualData
    {
        /// <summary>
        /// Tints the occupying and border tile areas; the corner frame has its own color.
        /// </summary>
        public Color BaseCursorColor { get; protected set; }

        public Color CornerCursorColor { get; protected set; }
        public Vector2 CornerCursorSize { get; protected set; }

        public bool FingerCursorActive { get; protected set; }
        public Sprite FingerCursorSprite { get; protected set; }
        public Vector3 FingerCursorPosition { get; protected set; }

        public bool OccupyingTileActive { get; protected set; }
        public Vector2 OccupyingTileSize { get; protected set; }
        public Vector3 OccupyingTilePosition { get; protected set; }

        public bool BorderTileActive { get; protected set; }
        public Vector2 BorderTileSize { get; protected set; }
        public Vector3 BorderTilePosition { get; protected set; }

        public bool PreviewImageActive { get; protected set; }
        public Sprite PreviewImageSprite { get; protected set; }
        public Vector3 PreviewImagePosition { get; protected set; }

        /// <summary>
        /// Source of the seven remap colors copied onto the preview sprite; when null, the updater
        /// uses half-transparent black instead.
        /// </summary>
        public Material PreviewImagePaletteMaterial { get; protected set; }
    }
}
