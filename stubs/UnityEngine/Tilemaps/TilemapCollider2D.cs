// Stand-in for UnityEngine.Tilemaps.TilemapCollider2D (Unity tilemap module): a 2D collider over a tilemap; no shapes are built.
namespace UnityEngine.Tilemaps
{
    public sealed class TilemapCollider2D : Collider2D
    {
        public uint maximumTileChangeCount { get; set; } = 1000;
        public float extrusionFactor { get; set; } = 0.00001f;
        public bool useDelaunayMesh { get; set; }
        public bool hasTilemapChanges => false;
        public void ProcessTilemapChanges() { }
    }
}
