/*
 * Subscribes to GridSpaceEventHandler's placement event while enabled. It feeds each placed prop
 * ID into the inherited Call filter, which runs _calls only when the configured check matches.
 */
using GameplayIngredients;
using TalviNex.Core.ContentDatabase;
using TalviNex.GridBuildingSystem;

namespace TalviNex
{
    [Callable("GridBuilding", "")]
    public class OnGridBuildingAssetPlacedEvent : GridBuildingEventBase
    {
        private void OnEnable()
        {
            GridSpaceEventHandler.OnGridBuildingAssetPlaced += OnGridBuildingAssetPlaced;
        }

        private void OnDisable()
        {
            GridSpaceEventHandler.OnGridBuildingAssetPlaced -= OnGridBuildingAssetPlaced;
        }

        private void OnGridBuildingAssetPlaced(string propID)
        {
            Call(propID);
        }
    }
}
