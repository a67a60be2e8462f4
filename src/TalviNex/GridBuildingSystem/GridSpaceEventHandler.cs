/*
 * Static relay for a placed-asset event: code in this assembly raises it with a prop ID, and the
 * call does nothing when there are no subscribers.
 */
namespace TalviNex.GridBuildingSystem
{
    public static class GridSpaceEventHandler
    {
        public delegate void GridBuildingAssetPlaced(string propID);
        
        public static event GridBuildingAssetPlaced OnGridBuildingAssetPlaced;
        
        internal static void InvokeGridBuildingAssetPlacedEvent(string propID)
        {
            OnGridBuildingAssetPlaced?.Invoke(propID);
        }
    }
}
