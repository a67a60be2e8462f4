// Stand-in for UnityEngine.RuleTile (2D Tilemap Extras): a tile with a default sprite and object; tiling rules are kept
// but not matched, so every cell shows the default.
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class RuleTile : TileBase
    {
        public Sprite m_DefaultSprite;
        public GameObject m_DefaultGameObject;
        public Tile.ColliderType m_DefaultColliderType = Tile.ColliderType.Sprite;
        public List<TilingRule> m_TilingRules = new List<TilingRule>();

        [System.Serializable]
        public class TilingRule
        {
            public int m_Id;
            public Sprite[] m_Sprites = new Sprite[1];
            public GameObject m_GameObject;
            public Tile.ColliderType m_ColliderType = Tile.ColliderType.Sprite;
        }

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = m_DefaultSprite; tileData.gameObject = m_DefaultGameObject; tileData.colliderType = m_DefaultColliderType;
            tileData.flags = TileFlags.LockTransform; tileData.transform = Matrix4x4.identity; tileData.color = Color.white;
        }
    }
}
