/*
 * Drives per-renderer properties of materials whose shader name contains "EEVFX EntityShader",
 * using serialized inspector values. OnValidatePropertiesChanged copies each inspector property
 * into a private cached field through ValidatePropertyChanged. ApplyMaterialProperties writes only
 * those cached copies into the MaterialPropertyBlock, so an edit reaches the shader only after a
 * validation pass. The entity's world centre is computed from the transform plus the cached
 * offset, and it can also be published as a named global vector. Every live instance subscribes to
 * a static event so SetAllDirty can mark them all dirty at once, and LateUpdate keeps the
 * renderers' local bounds grown by RenderBoundsExtents.
 */
using System;
using NaughtyAttributes;
using TalviNex.EntityEnvironmentVFX.Data;
using TalviNex.Save;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Serialization;

namespace TalviNex.EntityEnvironmentVFX.ShaderController.Entity
{
    /// <summary>
    /// 엔티티 머터리얼(EEVFX EntityShader)을 제어하기 위한 클래스입니다.
    /// </summary>
    public class EntityVFXController : EEVFXShaderController
    {
        private const string BOX_GROUP_RESOLVE_RENDERERS = "target-renderers/resolve-automatically";
        // Foldout 정리...
        public const string FOLDOUT_BODY_SETTINGS = "엔티티 몸체 설정";
        public const string FOLDOUT_CUSTOM_BUFFER_SHAPE = "커스텀 버퍼 모양 설정";
        public const string FOLDOUT_LIGHTING = "조명";
        public const string FOLDOUT_TALL_GRASS = "높은 풀 (TallGrass)";
        public const string FOLDOUT_WATER_DEPTH = "깊은 물 (WaterDepth)";
        public const string FOLDOUT_FOG = "안개 (FogVolume/FogVisual)";
        public const string FOLDOUT_ETC = "기타";
        // 레거시 호환
        public const string FORMERLY_SERIALIZED_AS_OFFSET_Y = "<OffsetY>k__BackingField";
        // Backing Field 이름 상수 정의
        public const string NAMEOF_USE_CUSTOM_BUFFER_SHAPE = "<UseCustomBufferShape>k__BackingField";
        public const string NAMEOF_USE_LIGHTING_GRADIENT_PRESET = "<UseLightingGameTimeGradientPreset>k__BackingField";
        /// <summary>
        /// Offset also loads values serialized under the name "_offset". WorldPosition reads the
        /// cached _offset copy, not this property.
        /// </summary>
        [field: SerializeField, FormerlySerializedAs(nameof(_offset))] public Vector2 Offset { get; set; }
        /// <summary>
        /// The FormerlySerializedAs name lets values stored under "&lt;OffsetY&gt;k__BackingField"
        /// still load into OffsetHeight.
        /// </summary>
        [field: SerializeField, FormerlySerializedAs(FORMERLY_SERIALIZED_AS_OFFSET_Y)] public float OffsetHeight { get; set; }
        [field: SerializeField] public float BodyRadius { get; set; } = 0.75f;
        [field: SerializeField, Min(0f)] public float BodyWidth { get; set; } = 0.4f;
        [field: SerializeField] public bool UseCustomBufferShape { get; set; }
        [field: SerializeField, Min(0f)] public float CustomBufferShapeAmount { get; set; } = 1.0f;
        [field: SerializeField] public float CustomBufferShapeOffset { get; set; } = 0;
        [field: SerializeField] public float CustomBufferShapeThickness { get; set; } = 1.0f;
        [field: SerializeField] public bool ApplyLightingFragment { get; set; }
        [field: SerializeField] public float LightingAmount { get; set; } = 1f;
        [field: SerializeField] public bool LightingUseMultiply { get; set; } = true;
        /// <summary>
        /// When set, OnValidatePropertiesChanged overwrites LightingGameTimeGradientTex with the
        /// preset's texture for LightingGameTimeGradientType, or with null if no preset is
        /// assigned. A manually assigned texture is therefore replaced.
        /// </summary>
        [field: SerializeField] public bool UseLightingGameTimeGradientPreset { get; set; }
        [field: SerializeField] public GameTimeGradientPreset LightingGameTimeGradientPreset { get; set; }
        [field: SerializeField] public GameTimeGradientType LightingGameTimeGradientType { get; set; }
        [field: SerializeField] public Texture LightingGameTimeGradientTex { get; set; }
        [field: SerializeField] public Vector2 LightingNoiseScale { get; set; } = Vector2.one;
        [field: SerializeField] public Vector2 LightingNoiseSpeed { get; set; } = Vector2.one / 10.0f;
        [field: SerializeField] public float LightingNoiseAmount { get; set; } = 0.1f;
        /// <summary>
        /// Packs the cached noise scale into xy and the cached speed into zw as one shader vector.
        /// With the defaults, scale (1, 1) and speed (0.1, 0.1), it gives (1, 1, 0.1, 0.1).
        /// </summary>
        private Vector4 _lightingNoiseScaleAndSpeed => new Vector4 { x = _lightingNoiseScale.x, y = _lightingNoiseScale.y, z = _lightingNoiseSpeed.x, w = _lightingNoiseSpeed.y };
        [field: SerializeField] public bool ApplyTallGrassFragment { get; set; } = true;
        [field: SerializeField] public bool ApplyWaterDepthVertex { get; set; } = true;
        [field: SerializeField] public bool ApplyWaterDepthFragment { get; set; } = true;
        [field: SerializeField] public float MinimumY { get; set; } = 0.75f;
        [field: SerializeField] public bool ApplyFogFragment { get; set; } = true;
        /// <summary>
        /// Only x and y are added to each renderer's local bounds extents, and only while
        /// ApplyWaterDepthVertex is on. The default (0, 3) adds 3 units above and below.
        /// </summary>
        [field: SerializeField] public Vector2 RenderBoundsExtents { get; set; } = Vector2.up * 3.0f;
        [SerializeField] public bool ShowRenderBounds = false;
        /// <summary>
        /// TransformPoint promotes the 2D cached offset to z = 0. An offset of (1, 2) on an
        /// unrotated, unscaled object at (5, 0, 0) yields (6, 2, 0).
        /// </summary>
        public Vector3 WorldPosition => transform.TransformPoint(_offset);
        /// <summary>
        /// Static, so it holds a delegate for each instance between its Awake and its OnDestroy.
        /// </summary>
        internal static event Action _onSetAllDirty;
        public static void SetAllDirty()
        {
            // Null-conditional because no instance may be subscribed. Each subscriber's SetDirty
            // does nothing beyond setting its _isDirty flag.
            _onSetAllDirty?.Invoke();
        }
        /// <summary>
        /// These cached copies mirror the public properties as of the last
        /// OnValidatePropertiesChanged, and they are what ApplyMaterialProperties sends to the
        /// shader.
        /// </summary>
        protected Vector2 _offset;
        private float _offsetHeight;
        protected Vector3 _pixelAlignDelta;
        private float _bodyRadius;
        private float _bodyWidth;
        private bool _useCustomBufferShape;
        private float _customBufferShapeAmount;
        private float _customBufferShapeOffset;
        private float _customBufferShapeThickness;
        private bool _applyLightingFragment;
        private float _lightingAmount;
        private bool _lightingUseMultiply;
        private Texture _lightingGameTimeGradientTex;
        private bool _lightingGameTimeGradientTexChanged;
        private Vector2 _lightingNoiseScale;
        private Vector2 _lightingNoiseSpeed;
        private float _lightingNoiseAmount;
        private bool _applyTallGrassFragment;
        private bool _applyWaterDepthVertex;
        private bool _applyWaterDepthFragment;
        private float _minimumY;
        private bool _applyFogFragment;
        private Vector2 _renderBoundsExtents;
        /// <summary>
        /// Optional. When non-empty, the world centre is also published globally under the name
        /// derived in CacheGlobalParameterNames.
        /// </summary>
        [SerializeField] protected string _globalShaderParameterName;
        protected string _globalShaderParameterName_WorldPosition;
        protected bool _hasGlobalShaderParameterName;
        private Vector3 _worldPosition;
        protected override bool HasCompatibleMaterial(Material material)
        {
            if (!material) return false;
            // This is a substring match, so any shader whose name contains this text counts as
            // compatible.
            return material.shader.name.Contains("EEVFX EntityShader");
        }
        private void OnDrawGizmosSelected()
        {
            if (ShowRenderBounds)
            {
                DrawRenderBoundsGizmo();
            }
        }
        private void DrawRenderBoundsGizmo()
        {
            Gizmos.color = Color.green;
            foreach (var renderer in _targetRenderers)
            {
                if (!renderer) continue;
                // Drawn as a wire box at full size (extents doubled) under this object's
                // local-to-world matrix, so it shows any growth applied by UpdateRenderBounds.
                var bounds = renderer.localBounds;
                Gizmos.matrix = transform.localToWorldMatrix;
                Gizmos.DrawWireCube(bounds.center, bounds.extents * 2);
            }
        }
        protected override void OnValidate()
        {
            base.OnValidate();
            // In play mode validation stops after the base call. Editor edits recache the global
            // name and force a bounds rebuild.
            if (Application.isPlaying)
                return;
            CacheGlobalParameterNames();
            UpdateRenderBounds(true);
        }
        protected override void Awake()
        {
            // Removing before adding keeps this instance registered at most once on the static
            // event.
            _onSetAllDirty -= this.SetDirty;
            _onSetAllDirty += this.SetDirty;
            base.Awake();
            CacheGlobalParameterNames();
            // Seeds the cached centre from the transform and whatever _offset currently holds.
            this._worldPosition = this.WorldPosition;
        }
        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Forcing matters here because the extents can already equal the cached value while
            // the renderers' bounds have never been grown.
            UpdateRenderBounds(true);
        }
        protected virtual void Start()
        {
            UpdateRenderBounds(true);
        }
        private void LateUpdate()
        {
            // A per-frame check that does nothing unless RenderBoundsExtents differs from the
            // extents applied last time. Toggling ApplyWaterDepthVertex alone does not pass this
            // check.
            UpdateRenderBounds();
        }
        private void UpdateRenderBounds(bool forceUpdate = false)
        {
            if (!forceUpdate && _renderBoundsExtents == RenderBoundsExtents)
                return;
            foreach (var renderer in _targetRenderers)
            {
                if (!renderer) continue;
                // Resetting first means the bounds are recomputed and then grown once per call,
                // instead of growth accumulating on every call.
                renderer.ResetLocalBounds();
                if (ApplyWaterDepthVertex)
                {
                    var bounds = renderer.localBounds;
                    var extends = bounds.extents;
                    // Example: local extents (0.5, 0.5, 0.5) with RenderBoundsExtents (0, 3)
                    // become (0.5, 3.5, 0.5). Unity culls by these bounds, so the larger box keeps
                    // the renderer visible over that wider area.
                    extends += (Vector3)RenderBoundsExtents;
                    bounds.extents = extends;
                    renderer.localBounds = bounds;
                }
            }
            // Recorded only after all renderers are processed; LateUpdate's early return compares
            // against this value.
            _renderBoundsExtents = RenderBoundsExtents;
        }
        private void SetDirty()
        {
            _isDirty = true;
        }
        private void CacheGlobalParameterNames()
        {
            // A null or empty name turns global publishing off. The previously derived name stays
            // in the field but is no longer used.
            _hasGlobalShaderParameterName = !string.IsNullOrEmpty(_globalShaderParameterName);
            if (!_hasGlobalShaderParameterName)
                return;
            // Example: a name of "Player" gives "_WorldCenter_Player".
            _globalShaderParameterName_WorldPosition = $"_WorldCenter_{this._globalShaderParameterName}";
        }
        protected override void OnValidatePropertiesChanged()
        {
            // Offset/Position
            ValidatePropertyChanged(ref _offset, Offset);
            // Must come after the _offset update because WorldPosition reads _offset. In the
            // reverse order the cached centre would lag one change behind.
            ValidatePropertyChanged(ref _worldPosition, WorldPosition);
            ValidatePropertyChanged(ref _offsetHeight, OffsetHeight);
            // 몸체 영역
            ValidatePropertyChanged(ref _bodyRadius, BodyRadius);
            ValidatePropertyChanged(ref _bodyWidth, BodyWidth);
            if (UseLightingGameTimeGradientPreset)
            {
                if (LightingGameTimeGradientPreset)
                {
                    LightingGameTimeGradientTex = LightingGameTimeGradientPreset.GetTextureByType(LightingGameTimeGradientType);
                }
                else
                {
                    LightingGameTimeGradientTex = null;
                }
            }
            // Computed before the cache update a few lines below, so it tells whether this pass
            // brings a different texture.
            _lightingGameTimeGradientTexChanged = LightingGameTimeGradientTex != _lightingGameTimeGradientTex;
            // 조명
            ValidatePropertyChanged(ref _applyLightingFragment, ApplyLightingFragment);
            ValidatePropertyChanged(ref _lightingAmount, LightingAmount);
            ValidatePropertyChanged(ref _lightingUseMultiply, LightingUseMultiply);
            ValidatePropertyChanged(ref _lightingGameTimeGradientTex, LightingGameTimeGradientTex);
            ValidatePropertyChanged(ref _lightingNoiseScale, LightingNoiseScale);
            ValidatePropertyChanged(ref _lightingNoiseSpeed, LightingNoiseSpeed);
            ValidatePropertyChanged(ref _lightingNoiseAmount, LightingNoiseAmount);
            ValidatePropertyChanged(ref _applyTallGrassFragment, ApplyTallGrassFragment);
            ValidatePropertyChanged(ref _applyWaterDepthVertex, ApplyWaterDepthVertex);
            ValidatePropertyChanged(ref _applyWaterDepthFragment, ApplyWaterDepthFragment);
            ValidatePropertyChanged(ref _minimumY, MinimumY);
            ValidatePropertyChanged(ref _applyFogFragment, ApplyFogFragment);
            ValidatePropertyChanged(ref _useCustomBufferShape, UseCustomBufferShape);
            ValidatePropertyChanged(ref _customBufferShapeAmount, CustomBufferShapeAmount);
            ValidatePropertyChanged(ref _customBufferShapeOffset, CustomBufferShapeOffset);
            ValidatePropertyChanged(ref _customBufferShapeThickness, CustomBufferShapeThickness);
        }
        public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            properties.SetVector("_WorldCenter", _worldPosition);
            properties.SetFloat("_OffsetHeight", _offsetHeight);
            properties.SetFloat("_BodyRadius", _bodyRadius);
            properties.SetFloat("_BodyWidth", _bodyWidth);
            // The texture and its use flag are written only on a pass where the texture changed.
            // On other passes these two properties are not set by this call.
            if (_lightingGameTimeGradientTexChanged)
            {
                if (_lightingGameTimeGradientTex)
                {
                    // SetTexture is skipped for null, and the flag below is set to 0 instead.
                    properties.SetTexture("_LightingGameTimeGradientTex", _lightingGameTimeGradientTex);
                }
                properties.SetFloat("_UseLightingGameTimeGradientTex", _lightingGameTimeGradientTex ? 1.0f : 0.0f);
            }
            properties.SetFloat("_ApplyLightingFragment", _applyLightingFragment ? 1.0f : 0.0f);
            properties.SetFloat("_LightingAmount", _lightingAmount);
            properties.SetFloat("_LightingUseMultiply", _lightingUseMultiply ? 1.0f : 0.0f);
            properties.SetVector("_LightingNoiseScaleAndSpeed", _lightingNoiseScaleAndSpeed);
            properties.SetFloat("_LightingNoiseAmount", _lightingNoiseAmount);
            properties.SetFloat("_ApplyTallGrassFragment", _applyTallGrassFragment ? 1.0f : 0);
            properties.SetFloat("_ApplyWaterDepthVertex", _applyWaterDepthVertex ? 1.0f : 0.0f);
            properties.SetFloat("_ApplyWaterDepthFragment", _applyWaterDepthFragment ? 1.0f : 0.0f);
            properties.SetFloat("_MinimumY", _minimumY);

            properties.SetFloat("_ApplyFogFragment", _applyFogFragment ? 1.0f : 0.0f);
            properties.SetFloat("_UseCustomBufferShape", _useCustomBufferShape ? 1.0f : 0.0f);
            properties.SetFloat("_CustomBufferShapeAmount", _customBufferShapeAmount);
            properties.SetFloat("_CustomBufferShapeOffset", _customBufferShapeOffset);
            properties.SetFloat("_CustomBufferShapeThickness", _customBufferShapeThickness);

            // 글로벌 파라미터
            if (_hasGlobalShaderParameterName)
            {
                // Runs on every ApplyMaterialProperties call and writes the same global value each
                // time.
                this.ApplyGlobalShaderParameters();
            }
        }
        /// <summary>
        /// 글로벌 쉐이더 파라미터를 업데이트합니다.
        /// </summary>
        protected virtual void ApplyGlobalShaderParameters()
        {
            // Sets a global vector visible to all shaders under the derived name, for example
            // "_WorldCenter_Player".
            Shader.SetGlobalVector(_globalShaderParameterName_WorldPosition, _worldPosition);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing keeps the static event from holding a delegate to a destroyed
            // instance.
            _onSetAllDirty -= this.SetDirty;
        }
        /// <summary>
        /// Both wrappers forward to the obsolete animation-event methods below.
        /// </summary>
        public void NodeCanvas_LegacyDiveEnter() => this.AnimationEvent_LegacyDiveEnter();
        public void NodeCanvas_LegacyDiveExit() => this.AnimationEvent_LegacyDiveExit();
        /// <summary>
        /// These set only the public OffsetHeight. The shader receives -20 or 0 after the next
        /// validation pass copies the value into _offsetHeight.
        /// </summary>
        [Obsolete("레거시 대응을 위해 추가 된 애니메이션 신호 기능입니다.")]
        public void AnimationEvent_LegacyDiveEnter() => OffsetHeight = -20;
        [Obsolete("레거시 대응을 위해 추가 된 애니메이션 신호 기능입니다.")]
        public void AnimationEvent_LegacyDiveExit() => OffsetHeight = 0;
    }
}
