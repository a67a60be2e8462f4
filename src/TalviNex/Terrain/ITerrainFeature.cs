/*
 * A contract for terrain behaviours: a template creates an instance bound to a handler and a
 * terrain, and that instance then receives lifecycle calls.
 */
namespace TalviNex.Terrain
{
    public interface ITerrainFeature
    {
        ITerrainFeature Create(TerrainFeatureHandler owner, TerrainData targetTerrain);
        void OnEnable();
        void OnDisable();
        void Update();
        void OnDestroy();
    }
}
