/*
 * Marker attribute for fields that select a grid-building sub-category, with a flag for drawing an
 * asset link button.
 */
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class GridBuildingSubCategorySelectorAttribute : PropertyAttribute
    {
        public bool DrawAssetLinkButton { get; }
        /// <summary>
        /// The flag defaults to false.
        /// </summary>
        public GridBuildingSubCategorySelectorAttribute(bool drawAssetLinkButton = false)
        {
            DrawAssetLinkButton = drawAssetLinkButton;
        }
    }
}
