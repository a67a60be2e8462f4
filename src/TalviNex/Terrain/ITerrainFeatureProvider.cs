/*
 * A contract for objects that hold feature templates and build per-handler instances from them.
 */
namespace TalviNex.Terrain
{
    public interface ITerrainFeatureProvider
    {
        ITerrainFeature[] Features { get; }
        ITerrainFeature[] CreateTerrainFeatures(TerrainFeatureHandler owner);
    }
}
