/*
 * Marker attribute for fields that pick a grid-building asset through a custom property drawer.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class GridBuildingAssetSelectorAttribute : PropertyAttribute { }
}
