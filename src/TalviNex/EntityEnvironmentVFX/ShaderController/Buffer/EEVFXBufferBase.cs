/*
 * Abstract base for components that drive one named VFX buffer material on their own Renderer. A
 * subclass names its VFX through TargetVFXName and supplies OnValidatePropertiesChanged and
 * ApplyMaterialProperties. Update calls the first every frame, in edit mode too because of
 * ExecuteAlways. Only when _isDirty is set does it write the values into the renderer's
 * MaterialPropertyBlock and clear the flag.
 */
namespace TalviNex.EntityEnvironmentVFX.ShaderController.Buffer
{
    using NaughtyAttributes;
    using UnityEngine;
    using UnityEngine.Serialization;
    using TalviNex.EntityEnvironmentVFX.Data;

    /// <summary>
    /// IEEVFXTargetable를 PrefabEditor에서 제어하는 용도의, BufferControllerBase.
    /// </summary>
    [ExecuteAlways]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Renderer))]
    [RequireComponent(typeof(EEVFXBufferWriterMaterialSwapper))]
    public abstract class EEVFXBufferBase : EEVFXShaderControllerBase, IEEVFXTargetable
    {
        // - IEEVFXTargetable

        public abstract string TargetVFXName { get; }

        [field: SerializeField]
        [field: FormerlySerializedAs("<_renderer>k__BackingField")]
        [field: ReadOnly]
        [field: Label("제어 할 렌더러")]
        public Renderer TargetRenderer { get; private set; } = null;

        // - 구현

        protected sealed override bool HasCompatibleMaterial(Material material)
        {
            // With no settings entry for TargetVFXName, nothing counts as compatible; otherwise a
            // material is matched by name alone against the data's buffer-writer material.
            if (!EEVFXSettings.TryGetVFXDataByName(TargetVFXName, out EEVFXData data))
            {
                return false;
            }
            return material.name == data.BufferWriterMaterial.name;
        }

        protected sealed override void OnValidateRenderer()
        {
            if (!TargetRenderer || TargetRenderer.gameObject != gameObject)
            {
                TargetRenderer = GetComponent<Renderer>();
            }
        }


        protected virtual void Update()
        {
            OnValidatePropertiesChanged();
            if (!_isDirty)
            {
                return;
            }

            if (_materialPropertyBlock == null)
            {
                _materialPropertyBlock = new MaterialPropertyBlock();
            }

            // Reading the current block first keeps the properties other code already set on this
            // renderer.
            TargetRenderer.GetPropertyBlock(_materialPropertyBlock);
            ApplyMaterialProperties(TargetRenderer, _materialPropertyBlock);
            TargetRenderer.SetPropertyBlock(_materialPropertyBlock);
            _isDirty = false;
        }
    }
}
