/*
 * Shows only the corner frame, opaque in the given color and 0.625 by 0.625 in size (ten times the
 * correction value); every other part is hidden.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class NormalCursorVisualData : CursorVisualData
    {
        public NormalCursorVisualData(Color color)
        {
            CornerCursorColor = new Color(color.r, color.g, color.b);
            CornerCursorSize = GridCursorVisualConstants.CORRECTION_VALUE * 10;

            FingerCursorActive = false;
            OccupyingTileActive = false;
            BorderTileActive = false;
            PreviewImageActive = false;
        }
    }
}
