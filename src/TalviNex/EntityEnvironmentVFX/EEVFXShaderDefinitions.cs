/*
 * Collects the shader property names the effect system reads or writes, so C# and shader code
 * refer to the same strings. The first group uses the _EEVFX_ prefix, the same prefix
 * EEVFXSettings puts on per-effect buffer texture names. The second group holds unprefixed names
 * for single objects or materials. Any rename here must match the property names declared in the
 * shaders, or the values go nowhere.
 */
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX
{
    public static class EEVFXShaderDefinitions
    {
        #region SHADER_DEFINITIONS
        public const string GLOBAL_PASS_TYPE = "_EEVFX_Type";
        public const string IS_PLAYING = "_EEVFX_IsPlaying";

        /// <summary>
        /// These five sit beside the pixel-per-unit, reference-resolution and accuracy-multiplier
        /// settings that EEVFXSettings exposes, plus two upscale ratios and an align delta with its
        /// inverse.
        /// </summary>
        public const string GLOBAL_PPU = "_EEVFX_PixelPerUnit";
        public const string GLOBAL_REFERENCE_RESOLUTION = "_EEVFX_ReferenceResolution";
        public const string GLOBAL_BUFFER_ACCURACY_MULTIPLIER = "_EEVFX_BufferAccuracyMultiplier";
        public const string GLOBAL_BUFFER_UPSCALE_RATIO = "_EEVFX_BufferUpscaleRatio";
        public const string GLOBAL_PIXEL_UPSCALE_RATIO = "_EEVFX_PixelUpscaleRatio";
        public const string GLOBAL_PIXEL_ALIGN_DELTA = "_EEVFX_PixelAlignDelta";
        public const string GLOBAL_INVERSE_PIXEL_ALIGN_DELTA = "_EEVFX_InversePixelAlignDelta";

        /// <summary>
        /// Game time and the water-surface colour are kept in the prefixed group with the other
        /// shared values.
        /// </summary>
        public const string GLOBAL_GAME_TIME = "_EEVFX_GameTime";
        public const string WATER_SURFACE_EFFECT_COLOR = "_EEVFX_WaterSurfaceEffectColor";
        #endregion SHADER_DEFINITIONS

        #region PER_OBJECT_SHADER_DEFINITIONS
        /// <summary>
        /// Names without the _EEVFX_ prefix, used on a single object or material.
        /// </summary>
        public const string WORLD_CENTER = "_WorldCenter";

        public const string PIXEL_ALIGN_DELTA = "_PixelAlignDelta";
        public const string BODY_RADIUS = "_BodyRadius";
        public const string BODY_WIDTH = "_BodyWidth";
        public const string OFFSET_HEIGHT = "_OffsetHeight";

        /// <summary>
        /// Lighting switches and parameters, including a game-time gradient texture, matching the
        /// textures that GameTimeGradientPreset provides.
        /// </summary>
        public const string APPLY_LIGHTING_FRAG = "_ApplyLightingFragment";
        public const string LIGHTING_AMOUNT = "_LightingAmount";
        public const string LIGHTING_USE_MULTIPLY = "_LightingUseMultiply";
        public const string LIGHTING_USE_GAME_TIME_GRADIENT_TEX = "_UseLightingGameTimeGradientTex";
        public const string LIGHTING_GAME_TIME_GRADIENT_TEX = "_LightingGameTimeGradientTex";
        public const string LIGHTING_NOISE_SCALE_AND_SPEED = "_LightingNoiseScaleAndSpeed";
        public const string LIGHTING_NOISE_AMOUNT = "_LightingNoiseAmount";

        public const string APPLY_TALL_GRASS_FRAG = "_ApplyTallGrassFragment";

        /// <summary>
        /// The water depth has separate vertex and fragment switches, with a minimum-Y value listed
        /// next to them.
        /// </summary>
        public const string APPLY_WATER_DEPTH_VERT = "_ApplyWaterDepthVertex";
        public const string APPLY_WATER_DEPTH_FRAG = "_ApplyWaterDepthFragment";
        public const string MINIMUM_Y = "_MinimumY";
        public const string APPLY_FOG_FRAG = "_ApplyFogFragment";

        /// <summary>
        /// A switch and three parameters for a custom buffer shape.
        /// </summary>
        public const string USE_CUSTOM_BUFFER_SHAPE = "_UseCustomBufferShape";
        public const string CUSTOM_BUFFER_SHAPE_AMOUNT = "_CustomBufferShapeAmount";
        public const string CUSTOM_BUFFER_SHAPE_OFFSET = "_CustomBufferShapeOffset";
        public const string CUSTOM_BUFFER_SHAPE_THICKNESS = "_CustomBufferShapeThickness";

        public const string MAIN_TEX_LOCAL_UV = "_MainTexLocalUV";
        public const string MASK_TEX_LOCAL_UV = "_MaskTexLocalUV";

        public const string RANDOM_SEED = "_RandomSeed";

        /// <summary>
        /// Minimum and maximum of the object's local bounds.
        /// </summary>
        public const string LOCAL_BOUND_MIN_MAX = "_LocalBoundMinMax";
        #endregion PER_OBJECT_SHADER_DEFINITIONS
    }
}
