/*
 * Terrain data carried by tile assets: a GUID resolved through TerrainSettings, plus four corner
 * flags.
 */
namespace TalviNex.Terrain
{
    public interface ITerrainMetadata
    {
        public string TerrainGUID { get; set; }
        public bool TopLeft { get; set; }
        public bool TopRight { get; set; }
        public bool BottomLeft { get; set; }
        public bool BottomRight { get; set; }
    }
}
