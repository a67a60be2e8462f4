/*
 * Grid-space material that is also a grid-building asset. Its sprite is loaded by address through
 * PropDatabase's sprite loader, and its map texture is read from that sprite's secondary textures.
 * When no sprite resolves, the base texture is red and the map texture black.
 */
using NaughtyAttributes;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.GridBuildingSystem
{
    [CreateAssetMenu(menuName = nameof(TalviNex) + "/GridBuilding/GridSpaceMaterial")]
    public class GridSpaceMaterial : GridBuildingAsset, IGridSpaceMaterial
    {
        public const string TEXTURE_SPRITE_ADDRESS_PROPERTY_NAME = "<TextureSpriteAddress>k__BackingField";

        /// <summary>
        /// Scratch buffer shared by every instance for GetSecondaryTextures, so at most five
        /// secondary textures are read per sprite.
        /// </summary>
        private static SecondarySpriteTexture[] SECONDARY_TEXTURES = new SecondarySpriteTexture[5];

        [field: HorizontalLine(2, EColor.Gray)] [field: SerializeField] public IGridSpaceMaterial.RegionType Type { get; internal set; }
        [field: HorizontalLine(2, EColor.Gray)] [field: SerializeField] [field: FormerlySerializedAs("_thumbnailData")] public override ThumbnailData ThumbnailData { get; internal set; }
        [field: SerializeField]                                                                    public string                        TextureSpriteAddress { get; internal set; }

        /// <summary>
        /// Fetched from the loader on each access, so GetMapTexture may fetch it twice.
        /// </summary>
        public Sprite TextureSprite => PropDatabase.SpriteLoader.Fetch(TextureSpriteAddress);

        public Texture2D BaseTexture => TextureSprite ? TextureSprite.texture : Texture2D.redTexture;
        public Texture2D GetMapTexture()
        {
            // Zero when there is no sprite or the sprite has no secondary textures.
            var count = TextureSprite ? TextureSprite.GetSecondaryTextures(SECONDARY_TEXTURES) : 0;
            if (count == 0)
                return Texture2D.blackTexture;

            // Searches only the slots filled by this call, by name.
            var mapTexture = SECONDARY_TEXTURES.Take(count).FirstOrDefault(texture => texture.name == "_MapTex").texture;
            // A missing _MapTex entry yields a default struct whose texture is null, which also
            // falls back to black.
            return mapTexture ? mapTexture : Texture2D.blackTexture;
        }
    }
}
