/*
 * Per-rotation tile settings of a prop: direction, pivot, offset, footprint size and the addresses
 * of its sprite and prefab. The sprite and prefab are fetched through PropDatabase's loaders on
 * each access.
 */
using TalviNex.GridBuildingSystem.Utility;
using UnityEngine;

namespace TalviNex.GridBuildingSystem
{
    public class PropTileData : ScriptableObject
    {
        /// <summary>
        /// Serialized backing-field names, used to find the address properties by string path.
        /// </summary>
        public const string SPRITE_ADDRESS_PROPERTY_NAME = "<SpriteAddress>k__BackingField";
        public const string PROP_PREFAB_ADDRESS_PROPERTY_NAME = "<PropPrefabAddress>k__BackingField";
        
        [field: SerializeField] public PropRotation Direction        { get; internal set; }
        [field: SerializeField] public Vector2      Pivot            { get; internal set; }
        [field: SerializeField] public Vector2      Offset           { get; internal set; }
        [field: SerializeField] public Vector2Int   Size             { get; internal set; }
        [field: SerializeField] public string       SpriteAddress    { get; internal set; }
        [field: SerializeField] public string       PropPrefabAddress{ get; internal set; }

        public Sprite Sprite => PropDatabase.SpriteLoader.Fetch(SpriteAddress);
        public GameObject PropPrefab => PropDatabase.PropPrefabLoader.Fetch(PropPrefabAddress);
        /// <summary>
        /// The bounds start at the given grid position and span Size in x and y with a depth of 1.
        /// </summary>
        public BoundsInt GetBounds(Vector2Int position) => new BoundsInt(position.ToVector3Int(), new Vector3Int(Size.x, Size.y, 1));
    }
}
