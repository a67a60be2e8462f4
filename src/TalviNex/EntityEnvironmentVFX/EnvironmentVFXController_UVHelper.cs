/*
 * Gives each compatible renderer its instance id as _RandomSeed and its local bounds as
 * _LocalBoundMinMax, so the shader gets a per-renderer seed and the renderer's local x and y
 * extent. Sprite renderers are indexed at initialization so their flips can reverse the bounds.
 */
using System.Collections.Generic;

using UnityEngine;

using TalviNex.EntityEnvironmentVFX.ShaderController;



namespace TalviNex.EntityEnvironmentVFX {
	[ExecuteAlways]
	public class EnvironmentVFXController_UVHelper : EEVFXShaderController {
		protected override bool HasCompatibleMaterial( Material material ) {
			return material
				&& (material.shader.FindPropertyIndex( "_RandomSeed" ) != -1)
				&& (material.shader.FindPropertyIndex( "_LocalBoundMinMax" ) != -1)
			;
		}

		protected override void OnInitialize() {
			base.OnInitialize();

			_spriteRenderers.Clear();
			foreach ( var item in _targetRenderers ) {
				if ( !item ) {
					continue;
				}

				if ( item is SpriteRenderer renderer ) {
					_spriteRenderers[item.GetInstanceID()]	= renderer;
				}
			}
		}

		protected override void OnValidatePropertiesChanged() {
			_isDirty	= true;
		}

		public override void ApplyMaterialProperties( Renderer targetRenderer, MaterialPropertyBlock properties ) {
			int		id		= targetRenderer.GetInstanceID();
			Bounds	bound	= targetRenderer.localBounds;
			Vector3	min		= bound.min;
			Vector3	max		= bound.max;

			// A scratch field that is overwritten on every call, packed as min x, min y, max x,
			// max y.
			_localBoundMinMax.x	= min.x;
			_localBoundMinMax.y	= min.y;

			_localBoundMinMax.z	= max.x;
			_localBoundMinMax.w	= max.y;

			// A flip swaps the two ends on that axis. With x bounds from -0.5 to 0.5 and flipX
			// set, x becomes 0.5 and z becomes -0.5. Renderers that are not indexed sprites keep
			// min before max.
			if ( _spriteRenderers.TryGetValue( id, out var spriteRenderer ) ) {
				if ( spriteRenderer.flipX ) {
					(_localBoundMinMax.x, _localBoundMinMax.z)	= (_localBoundMinMax.z, _localBoundMinMax.x);
				}
				if ( spriteRenderer.flipY ) {
					(_localBoundMinMax.y, _localBoundMinMax.w)	= (_localBoundMinMax.w, _localBoundMinMax.y);
				}
			}

			properties.SetFloat( "_RandomSeed", id );
			properties.SetVector( "_LocalBoundMinMax", _localBoundMinMax );
		}


		private Vector4		_localBoundMinMax;
		private Dictionary<int, SpriteRenderer>	_spriteRenderers	= new();
	}
}
