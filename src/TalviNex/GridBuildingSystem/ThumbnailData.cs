/*
 * A thumbnail described as a pixel rectangle on an atlas sprite loaded by address. It supplies the
 * atlas texture, a map texture from the sprite's secondary textures, and the rectangle converted
 * to normalized UVs. Without a sprite these fall back to red, black and the full 0 to 1 rectangle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace TalviNex.GridBuildingSystem
{
    [System.Serializable]
    public struct ThumbnailData
    {
        public const string ATLAS_SPRITE_ADDRESS_PROPERTY_NAME = "<AtlasSpriteAddress>k__BackingField"; 
        public const string UV_PROPERTY_PATH = "<PixelUV>k__BackingField";
        
        /// <summary>
        /// Default value with no atlas address.
        /// </summary>
        public static readonly ThumbnailData None = new ThumbnailData();

        [field: SerializeField] public string      AtlasSpriteAddress { get; internal set; }
        public Sprite AtlasSprite => PropDatabase.SpriteLoader.Fetch(AtlasSpriteAddress);
        public Texture2D BaseTexture => AtlasSprite ? AtlasSprite.texture : Texture2D.redTexture;
        /// <summary>
        /// Scratch buffer shared by every thumbnail for reading secondary textures.
        /// </summary>
        private static SecondarySpriteTexture[] SECONDARY_TEXTURES = new SecondarySpriteTexture[5];
        
        public Texture2D GetMapTexture()
        {
            if (!AtlasSprite || AtlasSprite.GetSecondaryTextures(SECONDARY_TEXTURES) == 0)
                return Texture2D.blackTexture;

            // Picks the first buffer entry named _MapTex; when none matches, the default entry's
            // null texture falls back to black.
            var mapTexture = SECONDARY_TEXTURES.FirstOrDefault(texture => texture.name == "_MapTex").texture;
            return mapTexture ? mapTexture : Texture2D.blackTexture;
        }
        
        [field: SerializeField] [field: FormerlySerializedAs("_uv")]public Rect PixelUV { get; internal set; } 
        /// <summary>
        /// Divides by texture size and flips y, so a rectangle measured from the top becomes one
        /// measured from the bottom. Example on a 256 by 128 texture: PixelUV (32, 16, 64, 32)
        /// gives x 0.125, y (128 - 16 - 32) / 128 = 0.625, width 0.25 and height 0.25.
        /// </summary>
        public Rect UV
        {
            get
            {
                if (!AtlasSprite)
                    return new Rect(0, 0, 1, 1);
                var uv = new Rect(PixelUV);
                var width = BaseTexture.width;
                var height = BaseTexture.height;
                uv.x /= width;
                uv.y = height - uv.y - uv.height;
                uv.y /= height;
                uv.width /= width;
                uv.height /= height;
                return uv;
            }
        }
    }
}
