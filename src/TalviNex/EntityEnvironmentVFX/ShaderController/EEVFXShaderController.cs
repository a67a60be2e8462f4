/*
 * Collects the child renderers whose shared material passes the subclass's shader check and wraps
 * each one in a target. Update reapplies properties only while the controller is dirty. Overriders
 * register through the GameObject that owns the renderer and add their writes after the subclass's
 * writes.
 */
using System.Linq;
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.ShaderController
{
	[ExecuteAlways]
	public abstract class EEVFXShaderController : EEVFXShaderControllerBase
	{
		protected const string BOX_GROUP_RENDERERS = "target-renderers";
		
		[SerializeField] protected Renderer[] _targetRenderers;

		public EEVFXRendererTarget[] ManagedTargets { get; private set; } = new EEVFXRendererTarget[0];

		protected sealed override void OnValidateRenderer()
		{
			// Inactive children are included. The method is sealed, so every subclass chooses
			// renderers through HasCompatibleMaterial alone.
			_targetRenderers = GetComponentsInChildren<Renderer>(true);

			_targetRenderers = _targetRenderers
				.Where(r => HasCompatibleMaterial(r.sharedMaterial))
				.ToArray();
		}

		protected override void OnInitialize()
		{
			if (_targetRenderers is null)
			{
				return;
			}

			// Null or destroyed renderers are dropped. Each target is rebuilt, so overriders
			// registered earlier are replaced by whatever the constructor finds.
			ManagedTargets = _targetRenderers
				.Where(renderer => renderer)
				.Select(renderer => new EEVFXRendererTarget(renderer))
				.ToArray();
		}

		protected virtual void Update()
		{
			// This runs every frame before the dirty check, so per-frame logic in subclasses, such
			// as timers, can request an apply.
			OnValidatePropertiesChanged();

			if (!_isDirty)
			{
				return;
			}

			// MaterialPropertyBlock 한 쌍으로 대상 매터리얼 수정
			if (_materialPropertyBlock is null)
			{
				_materialPropertyBlock = new MaterialPropertyBlock();
			}

			foreach (var target in ManagedTargets)
			{
				if (target.Renderer)
				{
					// One block is reused for all renderers. Reading the renderer's current block
					// first keeps values that this pass does not write.
					target.Renderer.GetPropertyBlock(_materialPropertyBlock);

					ApplyMaterialProperties(target.Renderer, _materialPropertyBlock);

					// The overrider writes last, so its values win for any property name that both
					// sides set.
					if (target.HasOverrider)
					{
						target.ApplyMaterialProperties(_materialPropertyBlock);	
					}

					target.Renderer.SetPropertyBlock(_materialPropertyBlock);
				}
			}

			_isDirty = false;
		}

		public bool TryGetRendererTargetByOwner(GameObject rendererOwner, out EEVFXRendererTarget rendererTarget)
		{
			rendererTarget = null;

			foreach (var target in ManagedTargets)
			{
				// The first target whose renderer sits on the given GameObject is returned.
				if (target.Renderer && target.Renderer.gameObject == rendererOwner)
				{
					rendererTarget = target;
					return true;
				}
			}

			return false;
		}

		protected override void OnDestroy()
		{
			_targetRenderers = null;
			ManagedTargets = null;

			base.OnDestroy();
		}

		public bool TryRegisterOverrider(
			GameObject overriderOwner,
			IEEVFXShaderOverrider overrider,
			out Renderer assignedRenderer)
		{
			assignedRenderer = null;

			if (TryGetRendererTargetByOwner(overriderOwner, out var target))
			{
				assignedRenderer = target.Renderer;
				target.SetOverrider(overrider);

				_isDirty = true;

				return true;
			}

			return false;
		}

		public void UnregisterOverrider(
			GameObject overriderOwner,
			IEEVFXShaderOverrider overrider)
		{
			// Only the overrider currently registered can remove itself. A different overrider
			// leaves the target unchanged.
			if (TryGetRendererTargetByOwner(overriderOwner, out var target) && target.Overrider == overrider)
			{
				target.SetOverrider(null);

				_isDirty = true;
			}
		}
	}
}
