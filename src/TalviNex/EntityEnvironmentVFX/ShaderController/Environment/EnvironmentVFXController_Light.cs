/*
 * Drives a dedicated entity-light shader with an amount, a multiply toggle, noise scale, speed and
 * amount, and an optional gradient texture tied to game time. While the preset flag is on, the
 * gradient texture is pulled from the preset for the chosen type on every frame, overriding a
 * texture set directly. Without a preset, the texture is cleared. Values are cached and flagged as
 * in the other controllers, but the gradient texture and its use flag are written only on a frame
 * when the texture changed.
 */
using TalviNex.EntityEnvironmentVFX.Data;
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX.ShaderController.Environment
{
	public class EnvironmentVFXController_Light : EEVFXShaderController
	{
		private const string LOG_PREFIX = "[EnvironmentVFXController_Light]";

		[field: SerializeField] public float LightingAmount { get; set; } = 1;
		private float _lightingAmount;
		
		[field: SerializeField] public bool LightingUseMultiply { get; set; } = true;
		private bool _lightingUseMultiply;
		
		[field: SerializeField] public bool UseLightingGameTimeGradientPreset { get; set; } = false;
		[field: SerializeField] public GameTimeGradientPreset LightingGameTimeGradientPreset { get; set; }
		[field: SerializeField] public GameTimeGradientType LightingGameTimeGradientType { get; set; }
		[field: SerializeField] public Texture LightingGameTimeGradientTex { get; set; }
		private Texture _lightingGameTimeGradientTex = null;
		/// <summary>
		/// This flag is true only on the frame when the cached texture differs from the property.
		/// That same change sets the dirty flag, so the apply on that frame sees it.
		/// </summary>
		private bool _lightingGameTimeGradientTexChanged;
		
		private enum LightTime
		{
			Day,
			Night,
			AllDay
		}

		[field: SerializeField] public Vector2 LightingNoiseScale { get; set; } = Vector2.one;
		private Vector2 _lightingNoiseScale;
		
		[field: SerializeField] public Vector2 LightingNoiseSpeed { get; set; } = Vector2.one / 10f;
		private Vector2 _lightingNoiseSpeed;
		
		[field: SerializeField] public float LightingNoiseAmount { get; set; } = 0.1f;
		private float _lightingNoiseAmount;

		protected override bool HasCompatibleMaterial(Material material)
		{
			return material && material.shader.name.Contains("DedicatedEntityLight");
		}

		/// <summary>
		/// Scale fills xy and speed fills zw. For example, scale (1,1) with speed (0.1,0.1) gives
		/// (1,1,0.1,0.1).
		/// </summary>
		private Vector4 _lightingNoiseScaleAndSpeed =>
			new Vector4
			{
				x = _lightingNoiseScale.x,
				y = _lightingNoiseScale.y,
				z = _lightingNoiseSpeed.x,
				w = _lightingNoiseSpeed.y,
			};

		protected override void OnValidatePropertiesChanged()
		{
			if (UseLightingGameTimeGradientPreset)
			{
				if (LightingGameTimeGradientPreset)
				{
					LightingGameTimeGradientTex =
						LightingGameTimeGradientPreset.GetTextureByType(LightingGameTimeGradientType);
				}
				else
				{
					LightingGameTimeGradientTex = null;
				}
			}
			// The comparison must come before the cache update on the next line, which would
			// otherwise make both sides equal.
			_lightingGameTimeGradientTexChanged = _lightingGameTimeGradientTex != LightingGameTimeGradientTex;
			
			ValidatePropertyChanged(ref _lightingAmount, LightingAmount);
			ValidatePropertyChanged(ref _lightingUseMultiply, LightingUseMultiply);
			ValidatePropertyChanged(ref _lightingGameTimeGradientTex, LightingGameTimeGradientTex);
			ValidatePropertyChanged(ref _lightingNoiseScale, LightingNoiseScale);
			ValidatePropertyChanged(ref _lightingNoiseSpeed, LightingNoiseSpeed);
			ValidatePropertyChanged(ref _lightingNoiseAmount, LightingNoiseAmount);
		}

		public override void ApplyMaterialProperties(Renderer renderer, MaterialPropertyBlock properties)
		{
			// When the texture is unchanged, both properties keep the values held in the block
			// read from the renderer.
			if (_lightingGameTimeGradientTexChanged)
			{
				// A null texture is not written, and the use flag turns the gradient off with 0.
				if (_lightingGameTimeGradientTex)
				{
					properties.SetTexture("_LightingGameTimeGradientTex", _lightingGameTimeGradientTex);
				}
				properties.SetFloat("_UseLightingGameTimeGradientTex", _lightingGameTimeGradientTex ? 1 : 0);
			}
			
			properties.SetFloat("_LightingAmount", _lightingAmount);

			// The shader receives the bool as a float, 1 for true and 0 for false.
			properties.SetFloat("_LightingUseMultiply", _lightingUseMultiply ? 1 : 0);
			
			properties.SetVector("_LightingNoiseScaleAndSpeed", _lightingNoiseScaleAndSpeed);
			
			properties.SetFloat("_LightingNoiseAmount", _lightingNoiseAmount);
		}
	}
}
