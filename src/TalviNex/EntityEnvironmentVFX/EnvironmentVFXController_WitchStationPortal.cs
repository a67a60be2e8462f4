/*
 * Drives a station-portal shader with three groups of properties: a background texture with tiling
 * and offset, a wobble distortion, and a wave that starts when PlayWaveEffect is called. On each
 * Update the base class runs OnValidatePropertiesChanged, which copies changed public values into
 * private caches and sets the dirty flag. When the controller is dirty, ApplyMaterialProperties
 * writes all three groups from the caches into each renderer's property block. The background
 * texture is chosen by sprite name from an indexed sprite asset, and a white texture stands in
 * while none is set.
 */
using TalviNex.Core.DataAsset;
using TalviNex.EntityEnvironmentVFX.ShaderController;
using UnityEngine;

namespace TalviNex.EntityEnvironmentVFX
{
	[ExecuteAlways]
	public class EnvironmentVFXController_WitchStationPortal : EEVFXShaderController
	{
		[Header("배경")]
		[SerializeField] private IndexedSpritesAsset _backgroundTexturesAsset;
		
		/// <summary>
		/// The field is serialized but hidden, so a texture chosen by name is saved with the object
		/// without being edited directly.
		/// </summary>
		[SerializeField, HideInInspector] private Texture _backgroundTexture;

		[field: SerializeField] public Vector2 BackgroundTextureTiling { get; set; } = Vector2.one;

		private Vector2 _backgroundTextureTiling;

		[field: SerializeField] public Vector2 BackgroundTextureOffset { get; set; } = Vector2.zero;

		private Vector2 _backgroundTextureOffset;

		[field: Header("일렁임")]
		[field: SerializeField] public float WobbleSpeed { get; set; } = 0.8f;
		[field: SerializeField] public float WobbleSize { get; set; } = 1f;
		[field: SerializeField] public float WobbleStrength { get; set; } = 0.01f;
		[field: SerializeField] public Vector2 WobbleDirection { get; set; } = Vector2.right;

		private float _wobbleSpeed;
		private float _wobbleSize;
		private float _wobbleStrength;
		private Vector2 _wobbleDirection;

		[field: Header("파동")]
		[field: SerializeField] public float WaveDuration { get; set; } = 3f;
		[field: SerializeField] public float WaveDistortionStrength { get; set; } = 0.1f;
		[field: SerializeField] public Vector2 WaveEffectSize { get; set; } = new Vector2(0.01f, 1f);
		[field: SerializeField] public Vector2 WaveOffset { get; set; } = new Vector2(-0.5f, -0.4f);

		private float _waveDuration;
		private float _waveDistortionStrength;
		private Vector2 _waveEffectSize;
		private Vector2 _waveOffset;
		/// <summary>
		/// A time of -100 keeps the wave in the past until PlayWaveEffect stamps a real start time.
		/// </summary>
		private float _waveTime = -100f;
		
		protected override bool HasCompatibleMaterial(Material material)
		{
			// The match uses EndsWith, so only shader names ending in this text qualify.
			return material && material.shader.name.EndsWith("WitchStationPortal");
		}
		

		protected override void OnValidatePropertiesChanged()
		{
			OnValidateBackgroundPropertiesChanged();
			OnValidateWobblePropertiesChanged();
			OnValidateWavePropertiesChanged();
		}

		public override void ApplyMaterialProperties(Renderer targetRenderer, MaterialPropertyBlock properties)
		{
			ApplyBackgroundProperties(properties);
			ApplyWobbleProperties(properties);
			ApplyWaveProperties(properties);
		}

		// 배경 배경 배경 배경배경 배경 배경 배경 배경 배경 배경 배경 배경 배경
		private void OnValidateBackgroundPropertiesChanged()
		{
			ValidatePropertyChanged(ref _backgroundTextureTiling, BackgroundTextureTiling);
			ValidatePropertyChanged(ref _backgroundTextureOffset, BackgroundTextureOffset);
		}

		// 일렁 일렁 임 일 렁 일 렁일 렁 일 렁일렁 일렁 일렁 일렁 일렁 일렁 
		private void OnValidateWobblePropertiesChanged()
		{
			ValidatePropertyChanged(ref _wobbleSpeed, WobbleSpeed);
			ValidatePropertyChanged(ref _wobbleSize, WobbleSize);
			ValidatePropertyChanged(ref _wobbleStrength, WobbleStrength);
			ValidatePropertyChanged(ref _wobbleDirection, WobbleDirection);
		}

		// 파동 파동 파 동파동 파동파동 파 동파동 파동 파동파동 파동파동 파동
		private void OnValidateWavePropertiesChanged()
		{
			ValidatePropertyChanged(ref _waveDuration, WaveDuration);
			ValidatePropertyChanged(ref _waveDistortionStrength, WaveDistortionStrength);
			ValidatePropertyChanged(ref _waveEffectSize, WaveEffectSize);
			ValidatePropertyChanged(ref _waveOffset, WaveOffset);
		}

		// 에셋 적용 에셋 적용 에셋 적용 에셋 적용 에셋 적용 에셋 적용에셋 적용 에셋 적용 에셋 적용 에셋 적용 에셋 적용 에셋 적용 에셋 적용 

		private void ApplyBackgroundProperties(MaterialPropertyBlock properties)
		{
			// The white fallback is stored back into the field, so it stays in use until
			// ApplyBackgroundTextureByName picks another texture.
			_backgroundTexture = _backgroundTexture ? _backgroundTexture : Texture2D.whiteTexture;

			properties.SetTexture("_BackgroundTexture", _backgroundTexture);
			properties.SetVector("_BackgroundTextureTiling", _backgroundTextureTiling);
			properties.SetVector("_BackgroundTextureOffset", _backgroundTextureOffset);
		}

		private void ApplyWobbleProperties(MaterialPropertyBlock properties)
		{
			properties.SetFloat("_WobbleSpeed", _wobbleSpeed);
			properties.SetFloat("_WobbleSize", _wobbleSize);
			properties.SetFloat("_WobbleStrength", _wobbleStrength);
			properties.SetVector("_WobbleDirection", _wobbleDirection);
		}

		private void ApplyWaveProperties(MaterialPropertyBlock properties)
		{
			properties.SetFloat("_WaveTime", _waveTime);
			properties.SetFloat("_WaveDuration", _waveDuration);
			properties.SetFloat("_WaveDistortionStrength", _waveDistortionStrength);
			properties.SetVector("_WaveEffectSize", _waveEffectSize);
			properties.SetVector("_WaveOffset", _waveOffset);
		}

		public void PlayWaveEffect()
		{
			_isDirty = true;
			// The wave start time is taken from _Time.y, and the shader plays it over
			// _WaveDuration from that moment.
			_waveTime = Shader.GetGlobalVector("_Time").y;
		}

		public bool ApplyBackgroundTextureByName(string spriteName)
		{
			// Without an asset, the method logs an error and returns false. The texture and the
			// dirty flag are left untouched.
			if (!_backgroundTexturesAsset)
			{
				Debug.LogError("배경 이미지 에셋을 넣어주세요", this);
				return false;
			}
			
			_isDirty = true;
			
			var find = FindIndexOfBackgroundTextureByName(spriteName);

			var isFindSuccess = find != -1;
			// A miss falls back to element 0. For example, an unknown name sets the first sprite's
			// texture and returns false.
			_backgroundTexture = isFindSuccess
				? _backgroundTexturesAsset[find].texture
				: _backgroundTexturesAsset[0].texture;

			return isFindSuccess;
		}

		private int FindIndexOfBackgroundTextureByName(string spriteName)
		{
			// The search is a linear, case-sensitive exact match. When several sprites share a
			// name, the lowest index wins, and -1 means no match.
			for (int i = 0; i < _backgroundTexturesAsset.Length; i++)
			{
				// 일치
				if (_backgroundTexturesAsset[i].name == spriteName)
				{
					return i;
				}
			}

			return -1;
		}
	}
}
