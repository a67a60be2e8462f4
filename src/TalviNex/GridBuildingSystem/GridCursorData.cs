using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    //커서의 그래픽을 담당하는 GridCursorVisual에게 커서의 내부 값을 전달하는 컨테이너 입니다.
    public class GridCursorData
    {
        public Vector3 CellPosition { get; set; }
        public Vector3 ChildPosition { get; set; }

        public PropTileData TileData { get; set; }
        public PropTileData ChildTileData { get; set; }

        public Material PreviewPropPaletteMaterial { get; set; }
    }
}
