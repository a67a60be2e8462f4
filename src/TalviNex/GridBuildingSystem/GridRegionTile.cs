/*
 * A Tile that carries GridRegion flags; GridSpace reads them to build its region map.
 */
using UnityEngine.Tilemaps;
using UnityEngine;
using TalviNex;

namespace TalviNex.GridBuildingSystem
{
    public class GridRegionTile : Tile
    {
        [field: SerializeField, NodeCanvas.EnumFlags] public GridRegion Region { get; private set; }

    }
}
