using UnityEngine;
using UnityEngine.Tilemaps;

namespace TalviNex.Layered2DSystem
{
    // Flag 비트 연산을 제거한 커스텀 Rule Tile (z = 1에서 색상을 변경하려면 flag 제거 필수)
    public class Layered2DRuleTile : RuleTile
    {
        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            base.GetTileData(position, tilemap, ref tileData);
            // Clearing flags drops RuleTile's tile flags, which lets the tilemap recolour these
            // tiles.
            tileData.flags = 0;
        }
    }
}
