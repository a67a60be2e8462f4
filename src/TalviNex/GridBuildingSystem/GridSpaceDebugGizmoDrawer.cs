/*
 * Requires a GridSpace on the same GameObject and holds a field for it.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    [RequireComponent(typeof(GridSpace))]
    public class GridSpaceDebugGizmoDrawer : MonoBehaviour
    {
        private GridSpace _gridSpace;
    }
}
