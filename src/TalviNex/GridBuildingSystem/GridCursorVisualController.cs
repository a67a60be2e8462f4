/*
 * Runs the cursor's visual refresh. UpdateVisual reads the held prop, asks GridCursorState for the
 * current state and has GridCursorDataApplier fill the cursor data for that state. It then builds
 * the matching visual data and applies it to the sprite renderers. The state is computed once and
 * passed to both steps, so they agree.
 */
using UnityEngine;
using TalviNex.GridBuildingSystem;

namespace TalviNex.GridBuildingSystem
{
    //GridCursorData에 따라 커서의 구성요소를 업데이트 합니다.
    public class GridCursorVisualController : MonoBehaviour
    {
        [SerializeField] private GridCursor _gridCursor;
        [SerializeField] private GridCursorDataApplier GridCursorDataApplier;

        public CursorVisualSpriteRenderer CursorVisualSpriteRenderer;

        [SerializeField] private FingerCursorSprite _fingerCursorSprite;
        [SerializeField] private CursorColor _cursorColor;

        private readonly CursorVisualUpdater _gridCursorVisualUpdater = new();

        public void UpdateVisual()
        {
            var holdingPropData = _gridCursor.HoldingPropData;
            var cursorState = GridCursorState.GetCursorState(_gridCursor);
            var gridCursorData = GridCursorDataApplier.GetCursorDataByState(cursorState, holdingPropData);
            var cursorVisualData = CursorVisualDataFactory.GetCursorVisualDataByState(cursorState, gridCursorData, _cursorColor, _fingerCursorSprite);
            _gridCursorVisualUpdater.UpdateCursorVisual(cursorVisualData, CursorVisualSpriteRenderer);
        }
    }

    /// <summary>
    /// Inspector groups for the factory: three cursor colors, and the finger sprites for hovering
    /// and for holding.
    /// </summary>
    [System.Serializable]
    public class CursorColor
    {
        public Color NormalColor;
        public Color BlockColor;
        public Color CanPlaceColor;
    }

    [System.Serializable]
    public class FingerCursorSprite
    {
        public Sprite HoldingFingerCursorSprite;
        public Sprite OverFingerCursorSprite;
    }

}
