/*
 * Fog volume buffer whose Height and Density are copied into private caches each frame by
 * OnValidatePropertiesChanged. ApplyMaterialProperties then writes the cached copies, not the
 * public properties, as the shader floats _Height and _Density.
 */
namespace TalviNex.EntityEnvironmentVFX.ShaderController.Buffer
{
    using UnityEngine;

    public class FogVolumeBuffer : EEVFXBufferBase
    {
        public override string TargetVFXName => "FogVolume";

        [field: SerializeField]
        public float Height { get; set; } = 0.45f;

        [field: SerializeField]
        public float Density { get; set; } = 0.5f;

        private float _height;
        private float _density;

        protected override void OnValidatePropertiesChanged()
        {
            ValidatePropertyChanged(ref _height, Height);
            ValidatePropertyChanged(ref _density, Density);
        }

        public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            properties.SetFloat("_Height", _height);
            properties.SetFloat("_Density", _density);
        }
    }
}
