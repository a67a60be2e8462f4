/*
 * Marker attribute for fields that select a grid-building main category, with a flag for drawing
 * an asset link button.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class GridBuildingMainCategorySelectorAttribute : PropertyAttribute 
    {
        public bool DrawAssetLinkButton { get; }
        /// <summary>
        /// The flag defaults to false.
        /// </summary>
        public GridBuildingMainCategorySelectorAttribute(bool drawAssetLinkButton = false)
        {
            DrawAssetLinkButton = drawAssetLinkButton;
        }
    }
}
