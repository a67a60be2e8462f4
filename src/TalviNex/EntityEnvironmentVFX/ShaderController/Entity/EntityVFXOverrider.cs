/*
 * Overrides a chosen subset of entity shader properties on a renderer that belongs to a parent
 * EntityVFXController. Each public Flag_ field decides whether its matching property is
 * overridden. OnValidatePropertiesChanged caches only flagged values, apart from the gradient
 * texture, and ApplyMaterialProperties writes only those into the renderer's
 * MaterialPropertyBlock. The renderer is not looked up locally; the parent hands it back on
 * registration, which OnEnable and FetchDependencies perform. OnDisable unregisters and lets the
 * parent write its values back. Update rewrites the block only while _isDirty is set, which
 * registration and the parent's _onSetAllDirty event set.
 */
namespace TalviNex.EntityEnvironmentVFX.ShaderController.Entity
{
    using NaughtyAttributes;
    using TalviNex.EntityEnvironmentVFX.Data;
    using System;
    using UnityEngine;
    using UnityEngine.Serialization;

    [ExecuteAlways]
    public class EntityVFXOverrider : EEVFXShaderControllerBase, IEEVFXShaderOverrider
    {
        /// <summary>
        /// Uses the cached _offset rather than Offset, widened to a Vector3 with z = 0 and
        /// transformed to world space. With _offset (1, 2) and the transform at (10, 0, 0) with no
        /// rotation or scaling, this gives (11, 2, 0).
        /// </summary>
        public Vector3 WorldPosition => transform.TransformPoint(_offset);

        [field: SerializeField]
        [field: FormerlySerializedAs("_offset")]
        public new Vector2 Offset { get; set; }

        [field: SerializeField]
        [field: FormerlySerializedAs("<OffsetY>k__BackingField")]
        public float OffsetHeight { get; set; }

        [field: SerializeField]
        public float BodyRadius { get; set; } = 0.75f;

        [field: SerializeField]
        [field: Min(0f)]
        public float BodyWidth { get; set; } = 0.4f;

        [field: SerializeField]
        public bool UseCustomBufferShape { get; set; } = false;

        [field: SerializeField]
        [field: Min(0f)]
        public float CustomBufferShapeAmount { get; set; } = 1f;

        [field: SerializeField]
        public float CustomBufferShapeOffset { get; set; } = 0f;

        [field: SerializeField]
        public float CustomBufferShapeThickness { get; set; } = 1f;

        [field: SerializeField]
        public bool ApplyLightingFragment { get; set; } = false;

        [field: SerializeField]
        public float LightingAmount { get; set; } = 1f;

        [field: SerializeField]
        public bool LightingUseMultiply { get; set; } = true;

        /// <summary>
        /// Mirrors the parent's preset switch; it takes effect only when both
        /// Flag_LightingGameTimeGradientTex and Flag_UseLightingGradientPreset are set.
        /// </summary>
        [field: SerializeField]
        public bool UseLightingGameTimeGradientPreset { get; set; } = false;

        /// <summary>
        /// Replaces the parent's preset only when both Flag_LightingGameTimeGradientTex and
        /// Flag_LightingGameTimeGradientPreset are set.
        /// </summary>
        [field: SerializeField]
        public GameTimeGradientPreset LightingGameTimeGradientPreset { get; private set; }

        /// <summary>
        /// Replaces the parent's gradient type only under Flag_LightingGameTimeGradientType, inside
        /// the Flag_LightingGameTimeGradientTex branch.
        /// </summary>
        [field: SerializeField]
        public GameTimeGradientType LightingGameTimeGradientType { get; private set; }

        // Can be different with LightingGameTimeGradientTex of EntityVFXController.
        [field: SerializeField]
        public Texture LightingGameTimeGradientTex { get; set; } = null;

        [field: SerializeField]
        public Vector2 LightingNoiseScale { get; set; } = Vector2.one;

        [field: SerializeField]
        public Vector2 LightingNoiseSpeed { get; set; } = Vector2.one / 10f;
        /// <summary>
        /// Packs the cached noise scale into xy and the cached speed into zw so both travel as one
        /// shader vector; scale (1, 1) and the default speed (0.1, 0.1) give (1, 1, 0.1, 0.1).
        /// </summary>
        private Vector4 _lightingNoiseScaleAndSpeed => new Vector4(_lightingNoiseScale.x, _lightingNoiseScale.y, _lightingNoiseSpeed.x, _lightingNoiseSpeed.y);

        [field: SerializeField]
        public float LightingNoiseAmount { get; set; } = 0.1f;

        [field: SerializeField]
        public bool ApplyTallGrassFragment { get; set; } = true;

        [field: SerializeField]
        public bool ApplyWaterDepthVertex { get; set; } = true;

        [field: SerializeField]
        public bool ApplyWaterDepthFragment { get; set; } = true;

        [field: SerializeField]
        public float MinimumY { get; set; } = 0.75f;

        [field: SerializeField]
        public bool ApplyFogFragment { get; set; } = true;

        /// <summary>
        /// Serialized so the link to the owning controller is stored with the component; Awake
        /// searches the parents again only when it is empty.
        /// </summary>
        [SerializeField]
        private EntityVFXController _parent = null;

        /// <summary>
        /// Assigned only by a successful registration with _parent, and cleared on unregistering or
        /// when no parent is found; Update does nothing while it is null.
        /// </summary>
        private Renderer _renderer = null;

        // - Flags
        private const string BOX_GROUP_OVERRIDE_FLAGS = "오버라이드 설정";

        /// <summary>
        /// Each Flag_ field below is a public, serialized switch that lets its property override
        /// the parent's value. The FormerlySerializedAs attributes load data saved under the listed
        /// names.
        /// </summary>
        [FormerlySerializedAs("_useOffset")]
        [FormerlySerializedAs("UseOffset")]
        public bool Flag_Offset = false;

        [FormerlySerializedAs("_useOffsetY")]
        [FormerlySerializedAs("UseOffsetHeight")]
        public bool Flag_OffsetHeight = false;

        [FormerlySerializedAs("_useBodyRadius")]
        [FormerlySerializedAs("UseBodyRadius")]
        public bool Flag_BodyRadius = false;

        [FormerlySerializedAs("_useBodyWidth")]
        [FormerlySerializedAs("UseBodyWidth")]
        public bool Flag_BodyWidth = false;

        [FormerlySerializedAs("_useCustomBufferShapeOption")]
        [FormerlySerializedAs("UseCustomBufferShapeOption")]
        public bool Flag_UseCustomBufferShape = false;

        [FormerlySerializedAs("_useCustomBufferShapeAmount")]
        [FormerlySerializedAs("UseCustomBufferShapeAmount")]
        public bool Flag_CustomBufferShapeAmount = false;

        [FormerlySerializedAs("UseCustomBufferShapeOffset")]
        public bool Flag_CustomBufferShapeOffset = false;

        public bool Flag_CustomBufferShapeThickness = false;

        [FormerlySerializedAs("UseApplyLightingFragment")]
        public bool Flag_ApplyLightingFragment = false;

        [FormerlySerializedAs("UseLightingAmount")]
        public bool Flag_LightingAmount = false;

        [FormerlySerializedAs("UseLightingUseMultiply")]
        public bool Flag_LightingUseMultiply = false;

        public bool Flag_UseLightingGradientPreset = false;
        public bool Flag_LightingGameTimeGradientPreset = false;
        public bool Flag_LightingGameTimeGradientType = false;

        [FormerlySerializedAs("UseLightingGameTimeGradientTex")]
        public bool Flag_LightingGameTimeGradientTex = false;

        /// <summary>
        /// One flag controls both noise scale and noise speed, since they are packed into a single
        /// vector.
        /// </summary>
        [FormerlySerializedAs("UseLightingNoiseScaleAndSpeed")]
        public bool Flag_LightingNoiseScaleAndSpeed = false;

        [FormerlySerializedAs("UseLightingNoiseAmount")]
        public bool Flag_LightingNoiseAmount = false;

        [FormerlySerializedAs("_useTallGrassFragment")]
        [FormerlySerializedAs("UseApplyTallGrassFragment")]
        public bool Flag_ApplyTallGrassFragment = false;

        [FormerlySerializedAs("_useWaterDepthVertex")]
        [FormerlySerializedAs("UseApplyWaterDepthVertex")]
        public bool Flag_ApplyWaterDepthVertex = false;

        [FormerlySerializedAs("_useWaterDepthFragment")]
        [FormerlySerializedAs("UseApplyWaterDepthFragment")]
        public bool Flag_ApplyWaterDepthFragment = false;

        [FormerlySerializedAs("_useMinimumY")]
        [FormerlySerializedAs("UseMinimumY")]
        public bool Flag_MinimumY = false;

        public bool Flag_ApplyFogFragment = false;

        /// <summary>
        /// Cached copies compared against the public properties in OnValidatePropertiesChanged;
        /// ApplyMaterialProperties reads only these, never the properties directly.
        /// </summary>
        protected Vector2 _offset = Vector2.zero;
        private float _offsetHeight = 0f;
        protected Vector3 _pixelAlignDelta = Vector3.zero;

        private float _bodyRadius;
        private float _bodyWidth;
        private bool _useCustomBufferShape = false;
        private float _customBufferShapeAmount;
        private float _customBufferShapeOffset = 0f;
        private float _customBufferShapeThickness;
        private bool _applyLightingFragment = false;
        private float _lightingAmount;
        private bool _lightingUseMultiply;
        private Texture _lightingGameTimeGradientTex = null;
        /// <summary>
        /// True when the gradient texture must be written on this pass; it is computed before the
        /// texture cache is updated.
        /// </summary>
        private bool _lightingGameTimeGradientTexChanged = false;
        private Vector2 _lightingNoiseScale;
        private Vector2 _lightingNoiseSpeed;
        private float _lightingNoiseAmount;
        private bool _applyTallGrassFragment;
        private bool _applyWaterDepthVertex;
        private bool _applyWaterDepthFragment;
        private float _minimumY;
        private bool _applyFogFragment;

        /// <summary>
        /// World position last sent as _WorldCenter, seeded in Awake and refreshed while
        /// Flag_Offset is set and either the transform or the offset moves it.
        /// </summary>
        private Vector3 _worldPosition;

        /// <summary>
        /// Nothing to look up here; _renderer is assigned in RegisterToParent from the parent's
        /// TryRegisterOverrider.
        /// </summary>
        protected override void OnValidateRenderer()
        {
        }

        /// <summary>
        /// Reports no material as compatible.
        /// </summary>
        protected override bool HasCompatibleMaterial(Material material)
        {
            return false;
        }

        protected override void Awake()
        {
            // The parent is searched only when the serialized link is empty; FetchDependencies
            // also registers with it when one is found.
            if (!_parent)
            {
                FetchDependencies();
            }

            base.Awake();

            // Removing before adding leaves exactly one subscription to the static event, however
            // many times this runs for the instance.
            EntityVFXController._onSetAllDirty -= SetDirty;
            EntityVFXController._onSetAllDirty += SetDirty;

            // Seeds the cache so the first comparison starts from the current world position.
            _worldPosition = WorldPosition;
        }

        /// <summary>
        /// Handler for the parent's static _onSetAllDirty event. It makes the next Update rewrite
        /// every flagged property and, through _lightingGameTimeGradientTexChanged, the gradient
        /// texture too.
        /// </summary>
        private void SetDirty()
        {
            _isDirty = true;
        }

        private void OnEnable()
        {
            RegisterToParent();
        }

        private void OnDisable()
        {
            UnregisterFromParent();
        }

        protected override void OnValidate()
        {
            base.OnValidate();

            // Re-resolves the parent whenever inspector values change, which also re-registers
            // with it.
            FetchDependencies();
        }

        private void OnTransformParentChanged()
        {
            // Reparenting can change which EntityVFXController is the nearest ancestor, so the
            // lookup and registration are redone.
            FetchDependencies();
        }

        private void FetchDependencies()
        {
            // GetComponentInParent checks this GameObject first and then its ancestors, so a
            // controller on the same object also counts.
            _parent = GetComponentInParent<EntityVFXController>();
            if (!_parent)
            {
                // Without a parent, clearing the renderer makes Update return early, so no
                // overrides are written.
                _renderer = null;
                return;
            }

            RegisterToParent();
        }

        private void RegisterToParent()
        {
            if (!_parent)
            {
                return;
            }

            _parent.Initialize();

            if (!_parent.TryRegisterOverrider(gameObject, this, out Renderer renderer))
            {
                // A failed registration returns here and leaves _renderer as it was.
                return;
            }

            _renderer = renderer;
            // Forcing dirty and calling Update at once writes the overrides within this call
            // instead of waiting for the next frame.
            _isDirty = true;
            Update();
        }

        private void UnregisterFromParent()
        {
            if (!_parent)
            {
                return;
            }

            // After unregistering, the parent's ApplyMaterialProperties runs on the renderer's
            // block, so the parent writes its values back before _renderer is cleared and Update
            // stops.
            _parent.UnregisterOverrider(gameObject, this);
            if (_renderer)
            {
                _renderer.GetPropertyBlock(_materialPropertyBlock);
                _parent.ApplyMaterialProperties(_renderer, _materialPropertyBlock);
                _renderer.SetPropertyBlock(_materialPropertyBlock);
            }
            _renderer = null;
        }

        private void Update()
        {
            // Nothing to do until registration has supplied a renderer.
            if (!_renderer)
            {
                return;
            }

            OnValidatePropertiesChanged();
            if (!_isDirty)
            {
                return;
            }

            if (_materialPropertyBlock == null)
            {
                _materialPropertyBlock = new MaterialPropertyBlock();
            }

            // Reading the existing block first keeps properties the parent or other code already
            // set, so only the flagged ones are replaced.
            _renderer.GetPropertyBlock(_materialPropertyBlock);
            ApplyMaterialProperties(_renderer, _materialPropertyBlock);
            _renderer.SetPropertyBlock(_materialPropertyBlock);
            _isDirty = false;
        }

        protected override void OnValidatePropertiesChanged()
        {
            if (Flag_Offset)
            {
                // Must run before the world-position check below, because WorldPosition reads the
                // freshly cached _offset.
                ValidatePropertyChanged(ref _offset, Offset);
            }

            // 매 프레임마다 이게 캐싱을 통해 불필요한 작업은 나가질거다.
            // 따라서 불필요한 네스티드 if 구문이 적어도 될거다.
            if (Flag_Offset)
            {
                // Also catches movement of the transform, not just edits to Offset; moving the
                // object by (0, 1, 0) changes WorldPosition even with Offset unchanged.
                ValidatePropertyChanged(ref _worldPosition, WorldPosition);
            }

            if (Flag_OffsetHeight)
            {
                ValidatePropertyChanged(ref _offsetHeight, OffsetHeight);
            }

            if (Flag_BodyRadius)
            {
                ValidatePropertyChanged(ref _bodyRadius, BodyRadius);
            }

            if (Flag_BodyWidth)
            {
                ValidatePropertyChanged(ref _bodyWidth, BodyWidth);
            }

            // 엔티티는 개인이 컨트롤하는 LightingGameTimeGradientTex말고도 LightingGradientPreset을 결정하면서 변화시킨다.
            Texture newTexture = _parent.LightingGameTimeGradientTex;
            // Without Flag_LightingGameTimeGradientTex, the parent's current texture is used as
            // is. With it, the parent's preset settings are the starting point and each sub-flag
            // replaces one of them with this component's value. For example, with only
            // Flag_LightingGameTimeGradientType set, the parent's use-preset choice and preset are
            // combined with this component's type.
            if (Flag_LightingGameTimeGradientTex)
            {
                bool usePreset = _parent.UseLightingGameTimeGradientPreset;
                GameTimeGradientPreset preset = _parent.LightingGameTimeGradientPreset;
                GameTimeGradientType type = _parent.LightingGameTimeGradientType;

                // 자식이 상위(레벨)에서 오버라이드 했다면 엔티티를 거치지 않고 곧바로 오버라이드한다.
                if (Flag_UseLightingGradientPreset)
                {
                    usePreset = UseLightingGameTimeGradientPreset;
                }
                if (Flag_LightingGameTimeGradientPreset)
                {
                    preset = LightingGameTimeGradientPreset;
                }
                if (Flag_LightingGameTimeGradientType)
                {
                    type = LightingGameTimeGradientType;
                }

                // 자식이, 레벨이 배리어블한 그라디언트 텍스쳐를 사용한다면
                if (usePreset)
                {
                    // 프리셋이 있다면
                    if (preset)
                    {
                        // 프리셋 에셋으로부터 적합한 텍스쳐를 구하고
                        newTexture = preset.GetTextureByType(type);
                    }
                    else
                    {
                        // 프리셋이 없다면 텍스쳐는 없다. (null)
                        newTexture = null;
                    }
                }

                // 자식이, 레벨이 고정적인 그라디언트 텍스쳐를 사용한다면
                else
                {
                    // 자식가 스스로 오버라이드한 텍스쳐를 연결한다.
                    newTexture = LightingGameTimeGradientTex;
                }
            }
            // Evaluated before the cache is updated, so it compares against the old texture.
            // Including _isDirty means any pending full rewrite, such as after registration or
            // SetDirty, resends the texture even when it is unchanged. This runs on every pass,
            // whether or not Flag_LightingGameTimeGradientTex is set.
            _lightingGameTimeGradientTexChanged = _lightingGameTimeGradientTex != newTexture || _isDirty;
            ValidatePropertyChanged(ref _lightingGameTimeGradientTex, newTexture);

            if (Flag_ApplyLightingFragment)
            {
                ValidatePropertyChanged(ref _applyLightingFragment, ApplyLightingFragment);
            }

            if (Flag_LightingAmount)
            {
                ValidatePropertyChanged(ref _lightingAmount, LightingAmount);
            }

            if (Flag_LightingUseMultiply)
            {
                ValidatePropertyChanged(ref _lightingUseMultiply, LightingUseMultiply);
            }

            if (Flag_LightingNoiseScaleAndSpeed)
            {
                ValidatePropertyChanged(ref _lightingNoiseScale, LightingNoiseScale);
            }

            // Speed gets its own check under the same flag, so both halves of the packed vector
            // are cached.
            if (Flag_LightingNoiseScaleAndSpeed)
            {
                ValidatePropertyChanged(ref _lightingNoiseSpeed, LightingNoiseSpeed);
            }

            if (Flag_LightingNoiseAmount)
            {
                ValidatePropertyChanged(ref _lightingNoiseAmount, LightingNoiseAmount);
            }

            if (Flag_ApplyTallGrassFragment)
            {
                ValidatePropertyChanged(ref _applyTallGrassFragment, ApplyTallGrassFragment);
            }

            if (Flag_ApplyWaterDepthVertex)
            {
                ValidatePropertyChanged(ref _applyWaterDepthVertex, ApplyWaterDepthVertex);
            }

            if (Flag_ApplyWaterDepthFragment)
            {
                ValidatePropertyChanged(ref _applyWaterDepthFragment, ApplyWaterDepthFragment);
            }

            if (Flag_MinimumY)
            {
                ValidatePropertyChanged(ref _minimumY, MinimumY);
            }

            if (Flag_ApplyFogFragment)
            {
                ValidatePropertyChanged(ref _applyFogFragment, ApplyFogFragment);
            }

            if (Flag_UseCustomBufferShape)
            {
                ValidatePropertyChanged(ref _useCustomBufferShape, UseCustomBufferShape);
            }

            if (Flag_CustomBufferShapeAmount)
            {
                ValidatePropertyChanged(ref _customBufferShapeAmount, CustomBufferShapeAmount);
            }

            if (Flag_CustomBufferShapeOffset)
            {
                ValidatePropertyChanged(ref _customBufferShapeOffset, CustomBufferShapeOffset);
            }

            if (Flag_CustomBufferShapeThickness)
            {
                ValidatePropertyChanged(ref _customBufferShapeThickness, CustomBufferShapeThickness);
            }
        }

        /// <summary>
        /// Writes only the flagged properties into the block, so unflagged ones keep whatever the
        /// block already held; booleans are sent as the floats 1 or 0.
        /// </summary>
        public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            if (Flag_Offset)
            {
                // The Vector3 widens to a Vector4 with w = 0 for SetVector.
                properties.SetVector("_WorldCenter", _worldPosition);
            }

            if (Flag_OffsetHeight)
            {
                properties.SetFloat("_OffsetHeight", _offsetHeight);
            }

            if (Flag_BodyRadius)
            {
                properties.SetFloat("_BodyRadius", _bodyRadius);
            }

            if (Flag_BodyWidth)
            {
                properties.SetFloat("_BodyWidth", _bodyWidth);
            }

            // Unlike the flag-gated properties, this pair is written only on passes where the
            // texture changed or the overrider was dirty.
            if (_lightingGameTimeGradientTexChanged)
            {
                // A null texture is never set, so the slot keeps its previous value and only
                // _UseLightingGameTimeGradientTex drops to 0.
                if (_lightingGameTimeGradientTex)
                {
                    properties.SetTexture("_LightingGameTimeGradientTex", _lightingGameTimeGradientTex);
                }
                properties.SetFloat("_UseLightingGameTimeGradientTex", (_lightingGameTimeGradientTex ? 1 : 0));
            }

            if (Flag_ApplyLightingFragment)
            {
                properties.SetFloat("_ApplyLightingFragment", (_applyLightingFragment ? 1 : 0));
            }

            if (Flag_LightingAmount)
            {
                properties.SetFloat("_LightingAmount", _lightingAmount);
            }

            if (Flag_LightingUseMultiply)
            {
                properties.SetFloat("_LightingUseMultiply", (_lightingUseMultiply ? 1 : 0));
            }

            if (Flag_LightingNoiseScaleAndSpeed)
            {
                // Sends the packed (scale.x, scale.y, speed.x, speed.y) vector.
                properties.SetVector("_LightingNoiseScaleAndSpeed", _lightingNoiseScaleAndSpeed);
            }

            if (Flag_LightingNoiseAmount)
            {
                properties.SetFloat("_LightingNoiseAmount", _lightingNoiseAmount);
            }

            if (Flag_ApplyTallGrassFragment)
            {
                properties.SetFloat("_ApplyTallGrassFragment", (_applyTallGrassFragment ? 1 : 0));
            }

            if (Flag_ApplyWaterDepthVertex)
            {
                properties.SetFloat("_ApplyWaterDepthVertex", (_applyWaterDepthVertex ? 1 : 0));
            }

            if (Flag_ApplyWaterDepthFragment)
            {
                properties.SetFloat("_ApplyWaterDepthFragment", (_applyWaterDepthFragment ? 1 : 0));
            }

            if (Flag_MinimumY)
            {
                properties.SetFloat("_MinimumY", _minimumY);
            }

            if (Flag_ApplyFogFragment)
            {
                properties.SetFloat("_ApplyFogFragment", (_applyFogFragment ? 1 : 0));
            }

            if (Flag_UseCustomBufferShape)
            {
                properties.SetFloat("_UseCustomBufferShape", (_useCustomBufferShape ? 1 : 0));
            }

            if (Flag_CustomBufferShapeAmount)
            {
                properties.SetFloat("_CustomBufferShapeAmount", _customBufferShapeAmount);
            }

            if (Flag_CustomBufferShapeOffset)
            {
                properties.SetFloat("_CustomBufferShapeOffset", _customBufferShapeOffset);
            }

            if (Flag_CustomBufferShapeThickness)
            {
                properties.SetFloat("_CustomBufferShapeThickness", _customBufferShapeThickness);
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the public method, so callers holding
        /// the interface get the same flag-gated writes.
        /// </summary>
        void IEEVFXShaderOverrider.ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
        {
            ApplyMaterialProperties(targetRenderer, properties);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // The static event would otherwise keep a reference and go on calling SetDirty on this
            // destroyed component.
            EntityVFXController._onSetAllDirty -= SetDirty;

            if (_parent)
            {
                _parent.Initialize();
            }
        }
    }
}
