using UnityEngine;

namespace TalviNex.PixelGrid
{
    /// <summary>
    /// Rounds world coordinates onto the pixel grid (GridSize pixels at PixelsPerUnit), so that dropped and
    /// placed sprites sit on whole pixels.
    /// </summary>
    public class PixelGridSnapper
    {
        public float PixelsPerUnit { get; set; } = 16f;

        /// <summary>
        /// Grid step in pixels.
        /// </summary>
        public float GridSize { get; set; } = 1f;

        public float SnapToGrid(float value)
        {
            float step = PixelsPerUnit > 0f ? Mathf.Max(GridSize, 0f) / PixelsPerUnit : 0f;
            if (step <= 0f)
                return value;

            return Mathf.Round(value / step) * step;
        }

        public Vector2 SnapToGrid(Vector2 value) => new Vector2(SnapToGrid(value.x), SnapToGrid(value.y));

        public Vector3 SnapToGrid(Vector3 value) => new Vector3(SnapToGrid(value.x), SnapToGrid(value.y), value.z);
    }
}
