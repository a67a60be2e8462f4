/*
 * Feeds a shader whose name ends in "StarWhaleEffect" with four HDR colours, a noise scale and
 * three scroll speeds. OnValidatePropertiesChanged copies the inspector values into private cached
 * fields. ApplyMaterialProperties then writes those cached copies into the MaterialPropertyBlock,
 * so an edit shows only after a validation pass.
 */
using TalviNex.EntityEnvironmentVFX.Data;
using TalviNex.EntityEnvironmentVFX.ShaderController.Entity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace TalviNex.EntityEnvironmentVFX.ShaderController.Environment
{
    /// <summary>
    /// 배경에 적용되는 StarWhale 효과를 제어하는 클래스입니다.
    /// </summary>
    public class EnvironmentVFXController_StarWhale : EEVFXShaderController
    {
        /// <summary>
        /// ColorUsage(false, true) hides alpha in the colour picker and allows HDR intensities
        /// above 1.
        /// </summary>
        [field: SerializeField, ColorUsage(false, true)] public Color BaseColor { get; set; }
        [field: SerializeField, ColorUsage(false, true)] public Color ColorA { get; set; }
        [field: SerializeField, ColorUsage(false, true)] public Color ColorB { get; set; }
        [field: SerializeField, ColorUsage(false, true)] public Color ColorC { get; set; }
        [field: SerializeField] public float NoiseScale { get; set; } = 4.0f;
        [field: SerializeField] public float NoiseScrollSpeedA { get; set; } = 0.5f;
        [field: SerializeField] public float NoiseScrollSpeedB { get; set; } = 0.5f;
        [field: SerializeField] public float NoiseScrollSpeedC { get; set; } = 0.5f;

        private Color _baseColor;
        private Color _colorA;
        private Color _colorB;
        private Color _colorC;

        private float _noiseScale;
        private float _noiseScrollSpeedA;
        private float _noiseScrollSpeedB;
        private float _noiseScrollSpeedC;

        protected override bool HasCompatibleMaterial(Material material)
        {
            // A suffix match, so only shader names ending exactly in this text are accepted.
            return material.shader.name.EndsWith("StarWhaleEffect");
        }

        protected override void OnValidatePropertiesChanged()
        {
            ValidatePropertyChanged(ref _baseColor, BaseColor);
            ValidatePropertyChanged(ref _colorA, ColorA);
            ValidatePropertyChanged(ref _colorB, ColorB);
            ValidatePropertyChanged(ref _colorC, ColorC);

            ValidatePropertyChanged(ref _noiseScale, NoiseScale);
            ValidatePropertyChanged(ref _noiseScrollSpeedA, NoiseScrollSpeedA);
            ValidatePropertyChanged(ref _noiseScrollSpeedB, NoiseScrollSpeedB);
            ValidatePropertyChanged(ref _noiseScrollSpeedC, NoiseScrollSpeedC);
        }

        public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            // All eight values are written on every call; nothing here is sent only on change.
            properties.SetColor("_BaseColor", _baseColor);
            properties.SetColor("_ColorA", _colorA);
            properties.SetColor("_ColorB", _colorB);
            properties.SetColor("_ColorC", _colorC);

            properties.SetFloat("_NoiseScale", _noiseScale);
            // The scroll speeds go to the shorter shader names _SpeedA to _SpeedC, which do not
            // match the property names.
            properties.SetFloat("_SpeedA", _noiseScrollSpeedA);
            properties.SetFloat("_SpeedB", _noiseScrollSpeedB);
            properties.SetFloat("_SpeedC", _noiseScrollSpeedC);
        }
    }
}
