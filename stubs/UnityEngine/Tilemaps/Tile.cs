// Stand-in for UnityEngine.Tilemaps.Tile (Unity tilemap module): a sprite tile with colour, transform and optional object.
namespace UnityEngine.Tilemaps
{
    public class Tile : TileBase
    {
        public enum ColliderType { None = 0, Sprite = 1, Grid = 2 }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Matrix4x4 m_Transform = Matrix4x4.identity;
        [SerializeField] GameObject m_InstancedGameObject;
        [SerializeField] TileFlags m_Flags = TileFlags.LockColor;
        [SerializeField] ColliderType m_ColliderType = ColliderType.Sprite;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public Matrix4x4 transform { get => m_Transform; set => m_Transform = value; }
        public GameObject gameObject { get => m_InstancedGameObject; set => m_InstancedGameObject = value; }
        public TileFlags flags { get => m_Flags; set => m_Flags = value; }
        public ColliderType colliderType { get => m_ColliderType; set => m_ColliderType = value; }
        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = m_Sprite; tileData.color = m_Color; tileData.transform = m_Transform;
            tileData.gameObject = m_InstancedGameObject; tileData.flags = m_Flags; tileData.colliderType = m_ColliderType;
        }
    }
}
