/*
 * Placeable prop asset whose Tiles array holds one tile per supported rotation. Lookups search
 * Tiles by Direction, and rotation stepping moves to the neighbouring entry and wraps at either
 * end, so the array order sets the cycling order. A rotation missing from Tiles logs a warning.
 */
using System;
using NaughtyAttributes;
using UnityEngine.Serialization;
using Object = System.Object;

namespace TalviNex.GridBuildingSystem
{
    using Core.ContentDatabase;
    using UnityEngine;

    public class PropData : GridBuildingAsset
    {
        public enum Attribute
        {
            None,
            Parent,
            Child
        }
        public const string TILES_PROPERTY_NAME = "<Tiles>k__BackingField";
        [field: SerializeField] [field: HorizontalLine(2, EColor.Gray)] [field: FormerlySerializedAs("_thumbnailData")] public override ThumbnailData ThumbnailData { get; internal set; }
        [field: SerializeField]                                                                    public bool                          IsImportant { get; internal set; }
        [field: SerializeField]                                                                    public GridRegion                    Region      { get; internal set; }
        [field: SerializeField]                                                                    public Attribute                     Attributes  { get; internal set; }
        [field: SerializeField]                                                                    public PropTileData[]                Tiles       { get; internal set; }
        
        public bool IsCrafter => MainCategoryGUID == "8303bf45512e43a45a4c8ce7ec69a091";

        /// <summary>
        /// Returns null when no tile has the given direction.
        /// </summary>
        public PropTileData GetTileData(PropRotation rotation)
        {
            if (TryGetRotationIndex(rotation, out var index) == false)
                return null;
            
            return Tiles[index];
        }

        public PropRotation GetNextRotation(PropRotation baseRotation) => GetRotation(baseRotation, 1);
        public PropRotation GetPreviousRotation(PropRotation baseRotation) => GetRotation(baseRotation, -1);

        /// <summary>
        /// Steps through Tiles in array order; an unknown base rotation falls back to the first
        /// tile's direction. With four tiles, a step of 1 from index 3 gives 4, which wraps to 0,
        /// and a step of -1 from index 0 gives -1, which wraps to 3.
        /// </summary>
        private PropRotation GetRotation(PropRotation baseRotation, int additionalIndex)
        {
            if (TryGetRotationIndex(baseRotation, out var currentIndex) == false)
                return Tiles[0].Direction;

            currentIndex = Wrap(currentIndex + additionalIndex, 0, Tiles.Length - 1);
            return Tiles[currentIndex].Direction;
        }
        
        private bool TryGetRotationIndex(PropRotation rot, out int index)
        {
            // The first tile with a matching direction wins.
            index = Array.FindIndex(Tiles, x => x.Direction == rot);

            if (index < 0)
            {
                Debug.LogWarning($"[꾸미기] {rot} 방향은 '{this.name}'에 없는 방향입니다.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles overshoot past either end only: any x above max becomes min and any x below min
        /// becomes max, which suits steps of plus or minus one.
        /// </summary>
        private int Wrap(int x, int min, int max)
        {
            if (x > max) return min;
            if (x < min) return max;
            return x;
        }
    }
}
