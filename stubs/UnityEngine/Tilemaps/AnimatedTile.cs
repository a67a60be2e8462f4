// Stand-in for UnityEngine.Tilemaps.AnimatedTile (2D Tilemap Extras): a tile cycling through sprites; frames kept, the first shown.
namespace UnityEngine.Tilemaps
{
    public class AnimatedTile : TileBase
    {
        public Sprite[] m_AnimatedSprites = new Sprite[0];
        public float m_MinSpeed = 1f;
        public float m_MaxSpeed = 1f;
        public float m_AnimationStartTime;
        public int m_AnimationStartFrame;
        public Tile.ColliderType m_TileColliderType;
        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.transform = Matrix4x4.identity; tileData.color = Color.white;
            tileData.sprite = m_AnimatedSprites != null && m_AnimatedSprites.Length > 0 ? m_AnimatedSprites[m_AnimatedSprites.Length - 1] : null;
            tileData.colliderType = m_TileColliderType;
        }
        public override bool GetTileAnimationData(Vector3Int position, ITilemap tilemap, ref TileAnimationData tileAnimationData)
        {
            if (m_AnimatedSprites == null || m_AnimatedSprites.Length == 0) return false;
            tileAnimationData.animatedSprites = m_AnimatedSprites;
            // Always m_MinSpeed here, whereas Unity's AnimatedTile picks a random speed between
            // m_MinSpeed and m_MaxSpeed.
            tileAnimationData.animationSpeed = m_MinSpeed;
            tileAnimationData.animationStartTime = m_AnimationStartTime;
            return true;
        }
    }
}
