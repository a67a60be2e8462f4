/*
 * Controls tile materials whose shader name contains "VisibleThrough". It sends a world centre, an
 * offset, a half size, a maximum alpha, a debug switch and an optional mask texture to the shader.
 * OnValidatePropertiesChanged copies these values into cached fields, and ApplyMaterialProperties
 * writes the cached copies into the MaterialPropertyBlock. At initialization it also switches the
 * mode of each managed TilemapRenderer depending on whether the game is playing.
 */
using TalviNex.EntityEnvironmentVFX.Data;
using TalviNex.EntityEnvironmentVFX.ShaderController.Entity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Serialization;
using UnityEngine.Tilemaps;

namespace TalviNex.EntityEnvironmentVFX.ShaderController.Environment
{
    /// <summary>
    /// 배경 타일 머터리얼(VisibleThrough) 제어하기 위한 클래스입니다.
    /// 특정 위치를 중심으로 구멍이 뚫린 효과를 만듭니다.
    /// </summary>
    public class EnvironmentVFXController_VisibleThroughEffect : EEVFXShaderController
    {
        private const string LOG_PREFIX = "[EnvironmentVFXController_VisibleThroughEffect]";
        [field: SerializeField, FormerlySerializedAs("_centerOffset")] public Vector2 CenterOffset { get; set; }
        [field: SerializeField, FormerlySerializedAs("_halfSize")] public Vector2 HalfSize { get; set; } = Vector2.one * 0.5f;
        [field: SerializeField, FormerlySerializedAs("_maxAlpha")] public float MaxAlpha { get; set; } = 0.5f;
        [field: SerializeField] public Texture2D CustomMaskTexture { get; set; }
        [field: SerializeField, FormerlySerializedAs("_debugMode")] public bool DebugMode { get; set; }

        private Vector3 _worldPosition;
        /// <summary>
        /// Returns the transform position cached by the last validation pass, which can lag behind
        /// the transform until the next pass.
        /// </summary>
        public Vector3 WorldPosition => _worldPosition;
        private Vector2 _centerOffset;
        private Vector2 _halfSize;
        private float _maxAlpha;
        private Texture2D _customMaskTexture;
        private bool _customMaskTextureChanged;
        private bool _debugMode;

        protected override bool HasCompatibleMaterial(Material material)
        {
            if (!material) return false;
            return material.shader.name.Contains("VisibleThrough");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            foreach (var targetRenderer in this.ManagedTargets)
            {
                // Also skips entries whose Renderer is null, because a type pattern never matches
                // null.
                if (targetRenderer.Renderer is not TilemapRenderer tilemapRenderer) continue;
                // 플레이 시: Individual (RendererMask 전역 업데이트를 위해)
                // 에디터 시: Chunk (MaterialPropertyBlock을 사용한 개개별 업데이트를 위해)
                if (Application.isPlaying)
                {
                    tilemapRenderer.mode = TilemapRenderer.Mode.Individual;
                }
                else if (tilemapRenderer.mode == TilemapRenderer.Mode.Individual)
                {
                    // In the editor only the Individual mode is changed. A renderer already in
                    // Chunk mode is left alone without a warning.
                    Debug.LogWarning(LOG_PREFIX + $" 타일맵 렌더러 {tilemapRenderer.name}의 모드를 Chunk로 강제 변경합니다.", tilemapRenderer.gameObject);
                    tilemapRenderer.mode = TilemapRenderer.Mode.Chunk;
                }
            }
        }

        protected override void OnValidatePropertiesChanged()
        {
            // The centre is the raw transform position. CenterOffset is sent separately, and the
            // shader decides how the two combine.
            ValidatePropertyChanged(ref _worldPosition, transform.position);
            ValidatePropertyChanged(ref _centerOffset, CenterOffset);
            ValidatePropertyChanged(ref _halfSize, HalfSize);
            ValidatePropertyChanged(ref _maxAlpha, MaxAlpha);
            ValidatePropertyChanged(ref _debugMode, DebugMode);

            // Compared before the cache is updated on the next line, so the flag marks a pass that
            // brings a different mask.
            _customMaskTextureChanged = _customMaskTexture != CustomMaskTexture;
            ValidatePropertyChanged(ref _customMaskTexture, CustomMaskTexture);
        }

        public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            properties.SetVector("_WorldCenter", _worldPosition);
            properties.SetVector("_CenterOffset", _centerOffset);
            properties.SetVector("_HalfSize", _halfSize);
            properties.SetFloat("_MaxAlpha", _maxAlpha);
            properties.SetFloat("_DebugMode", _debugMode ? 1f : 0f);
            // The use flag is sent on every call and follows whether a mask is cached, even when
            // the texture itself is not re-sent.
            properties.SetFloat("_UseCustomMask", _customMaskTexture ? 1f : 0f);
            // The texture is re-sent only on the pass where it changed, and only if it is
            // non-null. Clearing the mask just sets _UseCustomMask to 0.
            if (_customMaskTextureChanged && _customMaskTexture)
            {
                properties.SetTexture("_CustomMaskTex", _customMaskTexture);
            }
        }
    }
}
