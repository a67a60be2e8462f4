/*
 * Sizes UI images to their source pixels at a chosen pixels-per-unit, where the default of 16 maps
 * one texel to one unit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalviNex.UI.Core.UVMP.Helpers
{
    public static class ImageHelper
    {
        public static void SetPixelNativeSize(this Image self, float absolutePPU = 16f)
        {
            Utility.Utility.SetNativeSizeWithFixedReferencePixelPerUnits(self, absolutePPU);
        }

        public static void SetPixelNativeSize(this RawImage self, float absolutePPU = 16f)
        {
            var texture = self.texture;
            var rectTransform = self.rectTransform;

            // Without a texture the size is left unchanged.
            if (!texture)
            {
                return;
            }

            // Converts the normalized uvRect into texel units and then divides by 16/absolutePPU,
            // e.g. a fully mapped 64x32 texture at PPU 32 becomes 128x64.
            var uvRect = self.uvRect;
            uvRect.x *= texture.width;
            uvRect.y *= texture.height;
            uvRect.width *= texture.width;
            uvRect.height *= texture.height;
            
            var widthMultipler = 16f / absolutePPU;
            // Collapsing anchorMax onto anchorMin makes sizeDelta the rect's actual size.
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = uvRect.size / widthMultipler;
            self.SetAllDirty();
        }
    }
}
