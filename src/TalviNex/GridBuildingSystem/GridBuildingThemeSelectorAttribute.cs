/*
 * Marker attribute for fields that select a grid-building theme through a custom property drawer.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class GridBuildingThemeSelectorAttribute : PropertyAttribute { }
}
