/*
 * Passes this object's world position as _WorldCenter to materials whose shader name ends in
 * StarFog, using the value stored through ValidatePropertyChanged.
 */
using UnityEngine;

using TalviNex.EntityEnvironmentVFX.ShaderController;



namespace TalviNex.EntityEnvironmentVFX {
	[ExecuteAlways]
	public class EnvironmentVFXController_StarFog : EEVFXShaderController {
		protected override bool HasCompatibleMaterial( Material material ) {
			return material && material.shader.name.EndsWith( "StarFog" );
		}

		public Vector3 WorldPosition => transform.position;
		protected override void OnValidatePropertiesChanged() {
			ValidatePropertyChanged( ref	_worldPosition, WorldPosition );
		}

		public override void ApplyMaterialProperties( Renderer targetRenderer, MaterialPropertyBlock properties ) {
			properties.SetVector( "_WorldCenter", _worldPosition );
		}


		private	Vector3		_worldPosition;
	}
}
