using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public static class GridCursorVisualConstants
    {
        //렌더 시 발생하는 오차보정을 위한 값입니다.
        public static readonly Vector2 CORRECTION_VALUE = new(0.0625f, 0.0625f);
    }
}
