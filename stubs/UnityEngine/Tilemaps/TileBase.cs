// Stand-in for UnityEngine.Tilemaps.TileBase (Unity tilemap module), with ITilemap, TileData, TileFlags, TileAnimationData
// and TileAnimationFlags: the tile asset contract a Tilemap calls.
namespace UnityEngine.Tilemaps
{
    [System.Flags] public enum TileFlags { None = 0, LockColor = 1, LockTransform = 2, InstantiateGameObjectRuntimeOnly = 4, KeepGameObjectRuntimeOnly = 8, LockAll = 3 }
    [System.Flags] public enum TileAnimationFlags { None = 0, LoopOnce = 1, PauseAnimation = 2, UpdatePhysics = 4 }

    public struct TileData
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; }
        public Matrix4x4 transform { get; set; }
        public GameObject gameObject { get; set; }
        public TileFlags flags { get; set; }
        public Tile.ColliderType colliderType { get; set; }
    }

    public struct TileAnimationData
    {
        public Sprite[] animatedSprites { get; set; }
        public float animationSpeed { get; set; }
        public float animationStartTime { get; set; }
        public TileAnimationFlags flags { get; set; }
    }

    public class ITilemap
    {
        internal Tilemap m_Tilemap;
        internal ITilemap(Tilemap tilemap) { m_Tilemap = tilemap; }
        public Vector3Int origin => m_Tilemap.origin;
        public Vector3Int size => m_Tilemap.size;
        public Bounds localBounds => m_Tilemap.localBounds;
        public BoundsInt cellBounds => m_Tilemap.cellBounds;
        public Sprite GetSprite(Vector3Int position) => m_Tilemap.GetSprite(position);
        public Color GetColor(Vector3Int position) => m_Tilemap.GetColor(position);
        public Matrix4x4 GetTransformMatrix(Vector3Int position) => m_Tilemap.GetTransformMatrix(position);
        public TileFlags GetTileFlags(Vector3Int position) => m_Tilemap.GetTileFlags(position);
        public TileBase GetTile(Vector3Int position) => m_Tilemap.GetTile(position);
        public T GetTile<T>(Vector3Int position) where T : TileBase => m_Tilemap.GetTile<T>(position);
        public void RefreshTile(Vector3Int position) => m_Tilemap.RefreshTile(position);
        public T GetComponent<T>() => m_Tilemap.GetComponent<T>();
    }

    public abstract class TileBase : ScriptableObject
    {
        public virtual void RefreshTile(Vector3Int position, ITilemap tilemap) => tilemap.RefreshTile(position);
        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) { }
        public virtual bool GetTileAnimationData(Vector3Int position, ITilemap tilemap, ref TileAnimationData tileAnimationData) => false;
        /// <summary>
        /// Returns true by default in this stub, whereas Unity's TileBase.StartUp returns false
        /// unless a subclass overrides it.
        /// </summary>
        public virtual bool StartUp(Vector3Int position, ITilemap tilemap, GameObject go) => true;
    }
}
