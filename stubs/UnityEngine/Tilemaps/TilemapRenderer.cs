// Stand-in for UnityEngine.Tilemaps.TilemapRenderer (Unity tilemap module): sorting and mode settings kept; draws nothing.
namespace UnityEngine.Tilemaps
{
    public sealed class TilemapRenderer : Renderer
    {
        public enum Mode { Chunk = 0, Individual = 1, SRPBatch = 2 }
        public enum SortOrder { BottomLeft = 0, BottomRight = 1, TopLeft = 2, TopRight = 3 }
        public enum DetectChunkCullingBounds { Auto = 0, Manual = 1 }
        public Mode mode { get; set; }
        public SortOrder sortOrder { get; set; }
        public Vector3Int chunkSize { get; set; } = new Vector3Int(32, 32, 32);
        public Vector3 chunkCullingBounds { get; set; }
        public DetectChunkCullingBounds detectChunkCullingBounds { get; set; }
    }
}
