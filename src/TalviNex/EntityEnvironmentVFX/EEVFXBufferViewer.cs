/*
 * Shows one named VFX buffer on this object's SpriteRenderer by pointing the renderer's _MainTex
 * at that buffer's render texture through a property block. The target and opacity are set from
 * console command events. The buffer manager's reload event reapplies the current target, so the
 * sprite picks up newly allocated textures. Handlers are attached in Awake and removed in
 * OnDestroy because all three events are static.
 */
using System;

using UnityEngine;
using UnityEngine.Serialization;

using NaughtyAttributes;

using QFSW.QC;

using TalviNex.EntityEnvironmentVFX.Data;
using TalviNex.EntityEnvironmentVFX.QuantumConsole;



namespace TalviNex.EntityEnvironmentVFX {
	[RequireComponent(typeof(SpriteRenderer))]
	public class EEVFXBufferViewer : MonoBehaviour {
		[field:SerializeField, HideInInspector]
		private string _targetVFX = string.Empty;

		/// <summary>
		/// Empty values are ignored here, whereas SetVFXTarget itself hides the display when given
		/// an empty name.
		/// </summary>
		public	string	TargetVFX {
			get => _targetVFX;
			set {
				if ( string.IsNullOrEmpty( value ) ) {
					return;
				}

				SetVFXTarget( value );
			}
		}



		private void Awake() {
			_renderer	= GetComponent<SpriteRenderer>();

			if ( !_emptyDefaultTexture ) {
				_emptyDefaultTexture	= _renderer.sprite.texture;
			}

			EEVFXCameraBufferManager.OnBufferReloaded	+= OnBufferReloaded;

			EEVFXBufferViewerCommands.OnRequestVFXChange		+= SetVFXTarget;
			EEVFXBufferViewerCommands.OnRequestVFXOpacityChange	+= SetVFXOpacity;
		}

		private void OnDestroy() {
			EEVFXCameraBufferManager.OnBufferReloaded	-= OnBufferReloaded;

			EEVFXBufferViewerCommands.OnRequestVFXChange		-= SetVFXTarget;
			EEVFXBufferViewerCommands.OnRequestVFXOpacityChange	-= SetVFXOpacity;
		}

		private void SetVFXOpacity( float opacity ) {
			// Alpha is clamped to 0..1 and logged as a percent rounded up, so 1.4 becomes 1 and
			// shows 100%.
			_renderer.color	= new(1f, 1f, 1f, Mathf.Clamp01( opacity ));
			Debug.Log( $"[{nameof(EEVFXBufferViewer)}] 표시 투명도 설정 됨 {Mathf.Ceil( Mathf.Clamp01( opacity ) * 100 )}%" );
		}

		private void OnBufferReloaded() {
			SetVFXTarget( _targetVFX );
		}

		/// <summary>
		/// An unknown name only logs and leaves the current display and target unchanged. A
		/// successful switch resets opacity to 0.75, and this also happens on every buffer reload.
		/// </summary>
		private void SetVFXTarget( string vfxName ) {
			if ( string.IsNullOrEmpty( vfxName ) ) {
				_renderer.enabled	= false;
				_targetVFX			= vfxName;
				Debug.Log( $"[{nameof(EEVFXBufferViewer)}] 버퍼 표시를 숨겼습니다." );
				return;
			}

			var renderTarget	= EEVFXCameraBufferManager.GetBufferTextureByVFXName( vfxName );
			if ( !renderTarget ) {
				Debug.Log( $"[{nameof(EEVFXBufferViewer)}] '{vfxName}'(이)가 존재하지 않습니다." );
				return;
			}
			Debug.Log( $"[{nameof(EEVFXBufferViewer)}] '{vfxName}'를 {Mathf.Ceil( Mathf.Clamp01( DEFAULT_OPACITY ) * 100 )}의 투명도로 표시 중, 투명도를 설정하려면 'vfxbuffer-alpha [0.0 ~ 1.0]' 을 사용하세요." );

			_renderer.enabled	= true;
			SetBufferTexture( renderTarget );
			SetVFXOpacity( DEFAULT_OPACITY );

			_targetVFX			= vfxName;
		}

		private void SetBufferTexture( RenderTexture bufferTexture ) {
			if ( !bufferTexture ) {
				throw new ArgumentNullException( $"[{nameof(EEVFXBufferViewer)}] 셰이더에 null 텍스쳐를 지정할 수 없습니다." );
			}

			// The property block is created once and reused. Reading the renderer's current block
			// first keeps any other values it carries.
			_materialPropertyBlock	??= new();
			_renderer.GetPropertyBlock( _materialPropertyBlock );
			_materialPropertyBlock.SetTexture( "_MainTex", bufferTexture );
			_renderer.SetPropertyBlock( _materialPropertyBlock );
		}


		#region Resource

		private	const	float	DEFAULT_OPACITY		= 0.75f;

		private	SpriteRenderer				_renderer;
		private	MaterialPropertyBlock		_materialPropertyBlock;
		[SerializeField]
		private	Texture						_emptyDefaultTexture;

		#endregion
	}
}
