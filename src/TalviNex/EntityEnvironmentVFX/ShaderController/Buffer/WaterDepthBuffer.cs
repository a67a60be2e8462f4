/*
 * Water depth buffer that caches depth, hue, amount and blend mode each frame and writes them to
 * the WaterDepth buffer material, with the blend mode sent as an integer.
 */
namespace TalviNex.EntityEnvironmentVFX.ShaderController.Buffer
{
    using UnityEngine;
    using UnityEngine.Serialization;

    public class WaterDepthBuffer : EEVFXBufferBase
    {
        public override string TargetVFXName => "WaterDepth";

        [field: SerializeField]
        [field: FormerlySerializedAs("_depth")]
        public float Depth { get; set; } = 0.5f;

        [field: SerializeField]
        [field: FormerlySerializedAs("_hue")]
        [field: Range(0f, 1f)]
        public float Hue { get; set; } = 0.0f;

        [field: SerializeField]
        [field: FormerlySerializedAs("_amount")]
        [field: Range(0f, 1f)]
        public float Amount { get; set; } = 0.5f;

        [field: SerializeField]
        [field: FormerlySerializedAs("_blendMode")]
        public WaterDepthBlendMode BlendMode { get; set; }

        private float _depth = 0.5f;
        private float _hue = 0f;
        private float _amount;
        private WaterDepthBlendMode _blendMode;

        protected override void OnValidatePropertiesChanged()
        {
            Hue = Mathf.Clamp01(Hue);
            // Amount is capped just below 1 even though the inspector range allows 1, so a value
            // of 1 is stored as 0.999; Hue is kept within 0 to 1.
            Amount = Mathf.Clamp(Amount, 0f, 0.999f);

            ValidatePropertyChanged(ref _depth, Depth);
            ValidatePropertyChanged(ref _hue, Hue);
            ValidatePropertyChanged(ref _amount, Amount);
            ValidatePropertyChanged(ref _blendMode, BlendMode);
        }

        public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            properties.SetFloat("_Depth", _depth);
            properties.SetFloat("_Hue", _hue);
            properties.SetFloat("_Amount", _amount);
            properties.SetInt("_BlendMode", (int)_blendMode); // 셰이더 호환!!
        }

        /// <summary>
        /// Enum overload of the caching check. An equal value leaves _isDirty untouched; a
        /// different value is stored and marks the block for rewriting on the next Update.
        /// </summary>
        protected void ValidatePropertyChanged(ref WaterDepthBlendMode cachedValue, WaterDepthBlendMode newValue)
        {
            if (cachedValue == newValue)
            {
                return;
            }

            cachedValue = newValue;
            _isDirty = true;
        }
    }
}
