/*
 * Groups five SpriteRenderer references into one serializable value, so the inspector can assign
 * them as a single field.
 */
using System;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    [Serializable]
    public struct CursorVisualSpriteRenderer
    {
        public SpriteRenderer PreviewImage;
        public SpriteRenderer CursorImage;
        public SpriteRenderer FingerCursorImage;
        public SpriteRenderer OccupyingTileArea;
        public SpriteRenderer BorderTileArea;
    }
}
