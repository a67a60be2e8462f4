/*
 * Holds the shared dirty flag and the property block. Reset, OnValidate and Awake each run
 * Initialize, which reselects renderers, rebuilds the targets and marks the controller dirty. The
 * ValidatePropertyChanged overloads copy a new value into a cache and set the dirty flag only when
 * the value differs.
 */
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.ShaderController
{
	public abstract class EEVFXShaderControllerBase : MonoBehaviour
	{
		protected MaterialPropertyBlock _materialPropertyBlock;

		protected bool _isDirty;

		protected abstract void OnValidateRenderer();

		protected abstract bool HasCompatibleMaterial(Material material);

		protected abstract void OnValidatePropertiesChanged();

		public abstract void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties);

		protected virtual void Reset()
		{
			Initialize();
		}

		protected virtual void OnValidate()
		{
			Initialize();
		}

		protected virtual void Awake()
		{
			Initialize();
		}

		public void Initialize()
		{
			// Renderers are selected before OnInitialize because the targets are built from that
			// selection.
			OnValidateRenderer();
			OnInitialize();

			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref float cachedValue, float newValue)
		{
			// Floats are compared exactly, so any change, however small, marks the controller
			// dirty. Unity's Vector2 and Vector3 == operators compare approximately, so very small
			// vector changes are ignored.
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref int cachedValue, int newValue)
		{
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref Vector2 cachedValue, Vector2 newValue)
		{
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref Vector3 cachedValue, Vector3 newValue)
		{
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref bool cachedValue, bool newValue)
		{
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref Texture cachedValue, Texture newValue)
		{
			// Texture equality uses Unity's object ==, so a destroyed texture compares equal to
			// null.
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref Texture2D cachedValue, Texture2D newValue)
		{
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected void ValidatePropertyChanged(ref Color cachedValue, Color newValue)
		{
			if (cachedValue == newValue) return;

			cachedValue = newValue;
			_isDirty = true;
		}

		protected virtual void OnInitialize()
		{
		}

		protected virtual void OnDestroy()
		{
			_materialPropertyBlock = null;
		}
	}
}
