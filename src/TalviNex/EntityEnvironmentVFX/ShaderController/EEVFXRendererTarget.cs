/*
 * Pairs a renderer with an optional overrider whose property writes follow the controller's own.
 * The constructor picks up an overrider found on the renderer's GameObject.
 */
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.ShaderController
{
	public class EEVFXRendererTarget
	{
		public Renderer Renderer { get; private set; }

		public IEEVFXShaderOverrider Overrider { get; private set; }

		public bool HasOverrider { get; private set; }

		public EEVFXRendererTarget()
		{
		}

		public EEVFXRendererTarget(Renderer target)
		{
			Renderer = target;

			if (target.TryGetComponent(out IEEVFXShaderOverrider overrider))
			{
				Overrider = overrider;

				HasOverrider = true;
			}
		}

		public void SetOverrider(IEEVFXShaderOverrider overrider)
		{
			Overrider = overrider;
			// The cast to Object uses Unity's truth test, so a null or destroyed overrider sets
			// HasOverrider to false.
			HasOverrider = (Object)overrider;
		}

		public void ApplyMaterialProperties(MaterialPropertyBlock properties)
		{
			Overrider.ApplyMaterialProperties(Renderer, properties);
		}
	}
}
