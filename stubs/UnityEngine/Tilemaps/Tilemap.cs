// Stand-in for UnityEngine.Tilemaps.Tilemap (Unity tilemap module): tiles kept per cell with their data; a tile's object
// is instantiated under the tilemap when it is set, as in play mode. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public sealed class Tilemap : GridLayout
    {
        public enum Orientation { XY = 0, XZ = 1, YX = 2, YZ = 3, ZX = 4, ZY = 5, Custom = 6 }

        [System.Serializable] class Cell { public TileBase tile; public TileData data; public GameObject instance; }
        readonly Dictionary<Vector3Int, Cell> _cells = new Dictionary<Vector3Int, Cell>();
        BoundsInt _bounds;
        [System.NonSerialized] ITilemap _itilemap;

        public Color color { get; set; } = Color.white;
        public Vector3 tileAnchor { get; set; } = new Vector3(0.5f, 0.5f, 0f);
        public Orientation orientation { get; set; }
        public Matrix4x4 orientationMatrix { get; set; } = Matrix4x4.identity;
        public float animationFrameRate { get; set; } = 1f;
        public GridLayout layoutGrid => GetComponentInParent<Grid>();
        public override Vector3 cellSize { get => layoutGrid != null && layoutGrid != this ? layoutGrid.cellSize : base.cellSize; set => base.cellSize = value; }
        public BoundsInt cellBounds => _bounds;
        public Vector3Int origin { get => _bounds.position; set => _bounds = new BoundsInt(value, _bounds.size); }
        public Vector3Int size { get => _bounds.size; set => _bounds = new BoundsInt(_bounds.position, value); }
        public Bounds localBounds
        {
            get
            {
                var min = CellToLocal(_bounds.min); var max = CellToLocal(_bounds.max);
                var b = new Bounds(); b.SetMinMax(min, max); return b;
            }
        }
        ITilemap AsITilemap => _itilemap ??= new ITilemap(this);

        public TileBase GetTile(Vector3Int position) => _cells.TryGetValue(position, out var c) ? c.tile : null;
        public T GetTile<T>(Vector3Int position) where T : TileBase => GetTile(position) as T;
        public bool HasTile(Vector3Int position) => _cells.ContainsKey(position);
        public bool ContainsTile(TileBase tileAsset) { foreach (var c in _cells.Values) if (c.tile == tileAsset) return true; return false; }
        public int GetUsedTilesCount() { var s = new HashSet<TileBase>(); foreach (var c in _cells.Values) s.Add(c.tile); return s.Count; }
        public Sprite GetSprite(Vector3Int position) => _cells.TryGetValue(position, out var c) ? c.data.sprite : null;
        public Color GetColor(Vector3Int position) => _cells.TryGetValue(position, out var c) ? c.data.color : Color.white;
        /// <summary>
        /// The colour changes here even when the cell's flags include TileFlags.LockColor, whereas
        /// Unity ignores SetColor on a cell whose colour is locked.
        /// </summary>
        public void SetColor(Vector3Int position, Color color) { if (_cells.TryGetValue(position, out var c)) { var d = c.data; d.color = color; c.data = d; } }
        public Matrix4x4 GetTransformMatrix(Vector3Int position) => _cells.TryGetValue(position, out var c) ? c.data.transform : Matrix4x4.identity;
        /// <summary>
        /// The matrix changes here even when the cell's flags include TileFlags.LockTransform,
        /// whereas Unity ignores SetTransformMatrix on a cell whose transform is locked.
        /// </summary>
        public void SetTransformMatrix(Vector3Int position, Matrix4x4 transform) { if (_cells.TryGetValue(position, out var c)) { var d = c.data; d.transform = transform; c.data = d; } }
        public TileFlags GetTileFlags(Vector3Int position) => _cells.TryGetValue(position, out var c) ? c.data.flags : TileFlags.None;
        public void SetTileFlags(Vector3Int position, TileFlags flags) { if (_cells.TryGetValue(position, out var c)) { var d = c.data; d.flags = flags; c.data = d; } }
        public void AddTileFlags(Vector3Int position, TileFlags flags) => SetTileFlags(position, GetTileFlags(position) | flags);
        public void RemoveTileFlags(Vector3Int position, TileFlags flags) => SetTileFlags(position, GetTileFlags(position) & ~flags);
        public Tile.ColliderType GetColliderType(Vector3Int position) => _cells.TryGetValue(position, out var c) ? c.data.colliderType : Tile.ColliderType.None;
        public GameObject GetInstantiatedObject(Vector3Int position) => _cells.TryGetValue(position, out var c) ? c.instance : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (_cells.TryGetValue(position, out var old))
            {
                if (old.instance != null) Object.Destroy(old.instance);
                _cells.Remove(position);
            }
            if (tile != null)
            {
                var cell = new Cell { tile = tile, data = new TileData { color = Color.white, transform = Matrix4x4.identity } };
                _cells[position] = cell;
                Grow(position);
                Refresh(position, cell);
            }
        }
        public void SetTiles(Vector3Int[] positionArray, TileBase[] tileArray) { for (int i = 0; i < positionArray.Length; i++) SetTile(positionArray[i], tileArray[i]); }
        public void SetTilesBlock(BoundsInt position, TileBase[] tileArray)
        {
            int i = 0;
            for (int z = position.zMin; z < position.zMax; z++)
                for (int y = position.yMin; y < position.yMax; y++)
                    for (int x = position.xMin; x < position.xMax; x++)
                        SetTile(new Vector3Int(x, y, z), i < tileArray.Length ? tileArray[i++] : null);
        }
        public TileBase[] GetTilesBlock(BoundsInt bounds)
        {
            var list = new List<TileBase>();
            foreach (var p in bounds.allPositionsWithin) list.Add(GetTile(p));
            return list.ToArray();
        }
        public void SwapTile(TileBase changeTile, TileBase newTile)
        {
            foreach (var p in new List<Vector3Int>(_cells.Keys)) if (_cells[p].tile == changeTile) SetTile(p, newTile);
        }
        public void DeleteCells(Vector3Int position, Vector3Int size) { foreach (var p in new BoundsInt(position, size).allPositionsWithin) SetTile(p, null); }
        public void ClearAllTiles() { foreach (var p in new List<Vector3Int>(_cells.Keys)) SetTile(p, null); _bounds = default; }
        public void RefreshTile(Vector3Int position) { if (_cells.TryGetValue(position, out var c)) Refresh(position, c); }
        public void RefreshAllTiles() { foreach (var p in new List<Vector3Int>(_cells.Keys)) RefreshTile(p); }
        public void CompressBounds()
        {
            if (_cells.Count == 0) { _bounds = default; return; }
            bool first = true; Vector3Int min = default, max = default;
            foreach (var p in _cells.Keys)
            {
                if (first) { min = p; max = p; first = false; }
                else { min = Vector3Int.Min(min, p); max = Vector3Int.Max(max, p); }
            }
            _bounds = new BoundsInt(min, max - min + Vector3Int.one);
        }
        /// <summary>
        /// Shrinks the bounds to the used cells, the same as CompressBounds, whereas Unity's
        /// ResizeBounds resizes the tilemap to the bounds set through origin and size.
        /// </summary>
        public void ResizeBounds() => CompressBounds();

        void Grow(Vector3Int p)
        {
            if (_bounds.size == Vector3Int.zero) { _bounds = new BoundsInt(p, Vector3Int.one); return; }
            var min = Vector3Int.Min(_bounds.min, p); var max = Vector3Int.Max(_bounds.max, p + Vector3Int.one);
            _bounds = new BoundsInt(min, max - min);
        }

        void Refresh(Vector3Int position, Cell cell)
        {
            var data = new TileData { color = Color.white, transform = Matrix4x4.identity };
            cell.tile.GetTileData(position, AsITilemap, ref data);
            cell.data = data;
            if (cell.instance == null && data.gameObject != null)
            {
                cell.instance = Object.Instantiate(data.gameObject, transform);
                cell.instance.transform.position = GetCellCenterWorld(position);
                cell.tile.StartUp(position, AsITilemap, cell.instance);
            }
        }
    }
}
