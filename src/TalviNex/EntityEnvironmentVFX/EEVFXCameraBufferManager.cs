/*
 * Runs one extra child camera per enabled VFX entry. Each one renders only that entry's layer into
 * a render texture, which is exposed as a global shader texture and can be looked up by name.
 * Reload builds these cameras, sets global shader constants and sizes the buffers. Resolution
 * changes resize the buffers and raise OnBufferReloaded for listeners. A render-pipeline callback
 * runs before each camera renders: it publishes pixel-alignment values, and for buffer cameras it
 * also places a shared clear renderer and a shared previous-frame renderer on that camera's layer.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.Serialization;
using TalviNex.EntityEnvironmentVFX.Data;
using TalviNex.VisualControl;



namespace TalviNex.EntityEnvironmentVFX {
	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(PixelPerfectCamera))]
	public class EEVFXCameraBufferManager : MonoBehaviour {
		public static	event	Action	OnBufferReloaded;


		
		[field:SerializeField, FormerlySerializedAs("ExtendBufferScale")]
		public int	BufferAreaScale	{ get; private set; }	= 2;



		/// <summary>
		/// When not activated, nothing is registered, so the static methods return null or do
		/// nothing. A second instance removes only its own component.
		/// </summary>
		private void Awake() {
			if ( !_activate ) {
				return;
			}

			if ( _instance ) {
				Debug.Log( $"[{nameof(EEVFXCameraBufferManager)}] 카메라 버퍼 관리자가 이미 존재합니다, 해당 컴포넌트는 제거됩니다.", gameObject );
				Destroy( this );
				return;
			}
			_instance	= this;

			_referenceCamera			= GetComponent<Camera>();
			_referencePixelPerfectCamera	= GetComponent<PixelPerfectCamera>();

			if ( ( !_referenceCamera ) || ( !_referencePixelPerfectCamera ) ) {
				Debug.LogError( $"[{nameof(EEVFXCameraBufferManager)}] 버퍼 카메라가 참조하려는 카메라 또는 픽셀 퍼펙트 카메라가 없습니다." );
				enabled	= false;
				return;
			}

			Reload();
		}

		/// <summary>
		/// Unload runs first so handlers are not attached twice and any existing buffer cameras are
		/// destroyed.
		/// </summary>
		private void Reload() {
			// 리셋
			Unload();


			// 이벤트 에 핸들러(또는 델리게이트) 추가
			ZoneVisualSelector.OnVisualChanged			+= ZoneVisualSelector_VisualChanged;
			// Invoked before every camera renders, including the main camera and each buffer
			// camera.
			RenderPipelineManager.beginCameraRendering	+= OnBeginCameraRendering;
			CameraManager.OnResolutionChanged			+= OnResolutionChanged;



			// EEVFXData 사용 가능 여부 필터링 후 배열 변환
			var vfxDatas	= EEVFXSettings.RegisteredVFX.Where(vfxData => vfxData.Enabled).ToArray();
			


			// EEVFXData에 맞게 버퍼 카메라 셋업 및 EEVFXBufferInfo 딕셔너리 변환
			_bufferInfos = vfxDatas.Select( data => CreateAndSetupBufferCamera( data ) ).Where(info => info != null && info.Camera).ToDictionary(key => key.Camera, value => value );

			// VFX 데이터 기반 버퍼 텍스처 딕셔너리 초기화
			_vfxBufferLookupCache	= vfxDatas.ToDictionary(key => key.Name, value => (RenderTexture)null );


			// 글로벌 쉐이더 프로퍼티 초기화
			Shader.SetGlobalFloat( "_EEVFX_PixelPerUnit", EEVFXSettings.PixelPerUnit );
			Shader.SetGlobalVector( "_EEVFX_ReferenceResolution", (Vector2)EEVFXSettings.ReferenceResolution );
			Shader.SetGlobalFloat( "_EEVFX_BufferAccuracyMultiplier", EEVFXSettings.BufferAccuracyMultiplier );
			Shader.SetGlobalFloat( "_EEVFX_IsPlaying", 1 );


			// 화면 크기에 맞게 버퍼 리로드하기
			ReloadScreenBuffers( _referenceCamera.pixelWidth, _referenceCamera.pixelHeight );
		}

		/// <summary>
		/// The child camera copies the main camera. Its pixel perfect component gets a reference
		/// resolution BufferAreaScale times larger. The info records the camera's starting position
		/// as its first previous position.
		/// </summary>
		private EEVFXBufferInfo CreateAndSetupBufferCamera( EEVFXData data ) {
			GameObject	newCameraObject	= new GameObject($"{data.Name} Camera");
			newCameraObject.transform.SetParent(transform, false);

			var			newCamera		= newCameraObject.AddComponent<Camera>();
			SetupBufferCamera( newCamera, _referenceCamera, data );

			var			newPixelPerfectCamera	= newCameraObject.AddComponent<PixelPerfectCamera>();
			SetupBufferPixelPerfectCamera( newPixelPerfectCamera, _referencePixelPerfectCamera );


			return new EEVFXBufferInfo( data ) {
				Camera				= newCamera,
				PixelPerfectCamera	= newPixelPerfectCamera,
				PreviousCameraPosition	= newCamera.transform.position
			};
		}


		private void SetupBufferCamera( Camera camera, Camera referenceCamera, EEVFXData data ) {
			// 카메라 셋업
			camera.CopyFrom(referenceCamera);
			// Only the entry's own layer is rendered; for example, layer 9 gives mask 512.
			camera.cullingMask	= 1 << data.BufferQueueLayer;

			// 유니버셜 렌더 파이프라인 옵션 조정
			UniversalAdditionalCameraData	urpCameraData	= camera.GetUniversalAdditionalCameraData();
			urpCameraData.antialiasing			= AntialiasingMode.None;
			urpCameraData.antialiasingQuality	= AntialiasingQuality.Low;
			urpCameraData.requiresDepthOption	= CameraOverrideOption.Off;
			urpCameraData.renderShadows			= false;
			urpCameraData.requiresDepthTexture	= false;
			urpCameraData.renderPostProcessing	= false;
			urpCameraData.volumeLayerMask		= 0;
		}

		private void SetupBufferPixelPerfectCamera( PixelPerfectCamera camera, PixelPerfectCamera referenceCamera ) {
			// 리플렉션
			camera.SetFieldWithReflection( "m_FilterMode", referenceCamera.GetFieldWithReflection( "m_FilterMode" ) );

			// 픽셀 퍼펙트 카메라 작업
			camera.assetsPPU		= referenceCamera.assetsPPU;
			// With BufferAreaScale 2, a 320x180 reference becomes 640x360. This matches the
			// orthographic size, which is also doubled each frame.
			camera.refResolutionX	= referenceCamera.refResolutionX * BufferAreaScale;
			camera.refResolutionY	= referenceCamera.refResolutionY * BufferAreaScale;
			
			camera.gridSnapping	= referenceCamera.gridSnapping;

			camera.cropFrame		= referenceCamera.cropFrame;
		}


		private void OnResolutionChanged( Rect viewportRect, Vector2Int currentResolution, Vector2Int referenceResolution ) {
			ReloadScreenBuffers();
		}


		public static void ReloadScreenBuffers() {
			if ( !_instance ) {
				return;
			}

			var rectCamera	= _instance._referenceCamera;
			_instance.ReloadScreenBuffers( rectCamera.pixelWidth, rectCamera.pixelHeight );
		}
		/// <summary>
		/// Each buffer is requested at the screen size times BufferAreaScale. A 1920x1080 screen
		/// with scale 2 asks for 3840x2160, and RefreshBuffer then clamps it. The texture is
		/// published under the entry's shader parameter name, made the camera's target and stored
		/// for name lookup. Listeners are notified once all buffers are done.
		/// </summary>
		public void ReloadScreenBuffers( int pixelWidth, int pixelHeight ) {
			foreach ( var item in _bufferInfos.Values ) {
				Camera			camera	= item.Camera;
				RenderTexture	buffer	= item.RefreshBuffer( width:pixelWidth * BufferAreaScale, height:pixelHeight * BufferAreaScale, format:item.BufferFormat );

				Shader.SetGlobalTexture( item.ShaderParamName_BufferTexture, buffer );
				camera.targetTexture	= buffer;

				if ( _vfxBufferLookupCache.ContainsKey( item.Name ) ) {
					_vfxBufferLookupCache[ item.Name ]	= buffer;
				}
			}

			OnBufferReloaded?.Invoke();
			Debug.Log( $"[{nameof(EEVFXCameraBufferManager)}] 버퍼 갱신 됨" );
		}

		/// <summary>
		/// Clears the static instance only when it is this one, so destroying a rejected duplicate
		/// leaves the active manager registered.
		/// </summary>
		private void OnDestroy() {
			if ( _instance == this ) {
				_instance	= null;
			}

			Unload();
		}

		/// <summary>
		/// Removing a handler that is not attached has no effect, so this also runs before a first
		/// load. Each buffer camera's object is destroyed and its textures are released.
		/// </summary>
		private void Unload() {
			// 이벤트 에 핸들러(또는 델리게이트) 해제
			ZoneVisualSelector.OnVisualChanged			-= ZoneVisualSelector_VisualChanged;
			RenderPipelineManager.beginCameraRendering	-= OnBeginCameraRendering;
			CameraManager.OnResolutionChanged			-= OnResolutionChanged;

			if ( _bufferInfos != null ) {
				foreach ( var item in _bufferInfos ) {
					Destroy( item.Key.gameObject );
					item.Value.Dispose();
				}
				_bufferInfos.Clear();
			}

			_vfxBufferLookupCache?.Clear();
		}

		private void ZoneVisualSelector_VisualChanged( ZoneVisual visual ) {
			var visualEEVFXOptions		= visual && (visual.EEVFXOptions != null) ? visual.EEVFXOptions : ZoneVisual.EEVFXOptionsData.Default;

			// 전역 셰이더 파라미터 설정하기
			Shader.SetGlobalColor( "_EEVFX_WaterSurfaceEffectColor", visualEEVFXOptions.WaterSurfaceEffectColor );
		}

		/// <summary>
		/// Cameras not in the buffer dictionary, such as the main camera, get type 0 and have both
		/// shared renderers hidden. In edit mode, buffer cameras are reset the same way, so only
		/// play mode draws the clear and previous-frame renderers.
		/// </summary>
		private void OnBeginCameraRendering( ScriptableRenderContext context, Camera camera ) {
			if ( !_activate ) {
				return;
			}

			UpdatePixelPerfectCameraInfo( camera );

			if ( !_bufferInfos.TryGetValue( camera, out var bufferInfo ) ) {
				ResetGlobalVFXBufferState( camera, clearQueueLayer:0 );
				_previousBufferRenderer.gameObject.SetActive( false );
				_clearBufferRenderer.gameObject.SetActive( false );
				return;
			}

			if ( Application.isPlaying ) {
				UpdateGlobalVFXBufferState( camera, bufferInfo );
			}
			else {
				ResetGlobalVFXBufferState( camera, bufferInfo );
				_previousBufferRenderer.gameObject.SetActive( false );
				_clearBufferRenderer.gameObject.SetActive( false );
			}
		}

		private void UpdatePixelPerfectCameraInfo( Camera camera ) {
			// 전역 셰이더 파라미터 설정하기
			Shader.SetGlobalFloat( "_EEVFX_BufferUpscaleRatio", 1 / camera.rect.width );
			Shader.SetGlobalFloat( "_EEVFX_PixelUpscaleRatio", _referencePixelPerfectCamera.pixelRatio );

			Vector3	cameraPosition	= _referenceCamera.transform.position;
			Vector3	pixelRounded	= _referencePixelPerfectCamera.RoundToPixel(cameraPosition);

			// Without grid snapping, the delta is the camera's sub-pixel offset from the pixel
			// grid. With snapping, the position is rounded as well, so both deltas are zero. At 16
			// pixels per unit, x 10.03 rounds to 10.0, giving 0.03 and -0.03.
			if ( _referencePixelPerfectCamera.gridSnapping != PixelPerfectCamera.GridSnapping.None ) {
				cameraPosition	= _referencePixelPerfectCamera.RoundToPixel(cameraPosition);
			}

			Vector3	pixelAlignDelta				= cameraPosition - pixelRounded;
			Shader.SetGlobalVector( "_EEVFX_PixelAlignDelta", pixelAlignDelta );
			Vector3	inversePixelAlignDelta		= pixelRounded - cameraPosition;
			Shader.SetGlobalVector( "_EEVFX_InversePixelAlignDelta", inversePixelAlignDelta );
		}

		private void UpdateGlobalVFXBufferState( Camera camera, EEVFXBufferInfo bufferInfo ) {
			Shader.SetGlobalFloat( "_EEVFX_Type", bufferInfo.Data.NameShaderHash );
			ClearBufferCompletely( camera, bufferInfo.RenderQueueLayer );

			if ( _referencePixelPerfectCamera.cropFrame == PixelPerfectCamera.CropFrame.StretchFill ) {
				camera.rect	= CAMERA_FULL_RECT;	// 픽셀 퍼펙트 카메라 CropFrame.StretchFill 사용 시, 기본 카메라의 rect가 오버라이딩 되어서 생기는 문제
			}
			// Crop frame and grid snapping are copied again each frame so changes on the main
			// camera reach the buffer camera. The orthographic size is scaled so the buffer camera
			// sees BufferAreaScale times the height and width.
			bufferInfo.PixelPerfectCamera.cropFrame		= _referencePixelPerfectCamera.cropFrame;
			bufferInfo.PixelPerfectCamera.gridSnapping	= _referencePixelPerfectCamera.gridSnapping;
			camera.orthographicSize = _referencePixelPerfectCamera.orthographicSize * BufferAreaScale;

			_previousBufferRenderer.gameObject.SetActive( bufferInfo.UsePreviousFrameBuffer );
			// The previous-frame image is copied before this camera draws over CurrentBuffer. It
			// is then drawn back in on the same layer, 500 units along the parent's forward axis,
			// with _SubtractValue applied.
			if ( bufferInfo.UsePreviousFrameBuffer && bufferInfo.PreviousBuffer ) {
				bufferInfo.CacheCurrentBuffer();
				_previousBufferRenderer.gameObject.layer		= bufferInfo.RenderQueueLayer;
				_previousBufferRenderer.transform.localPosition	= Vector3.forward * 500;

				// If the camera moved +1 on x since this buffer's last render, the renderer shifts
				// -1 on x, so last frame's content stays where it was in the world.
				if ( bufferInfo.UseAbsolutePositionOnPreviousBuffer ) {
					_previousBufferRenderer.transform.localPosition	+= bufferInfo.PreviousCameraPosition - _referenceCamera.transform.position;
				}


				// 속성 블록 
				_previousBufferMaterialPropertyBlock	??= new();
				_previousBufferRenderer.GetPropertyBlock( _previousBufferMaterialPropertyBlock );
				_previousBufferMaterialPropertyBlock.SetTexture( "_MainTex", bufferInfo.PreviousBuffer );
				_previousBufferMaterialPropertyBlock.SetVector( "_SubtractValue", bufferInfo.SubtractBufferColorAmount );
				_previousBufferRenderer.SetPropertyBlock( _previousBufferMaterialPropertyBlock );
			}


			// Stored whether or not the previous-frame renderer is used, so the offset always
			// covers one render of this buffer.
			bufferInfo.PreviousCameraPosition	= _referenceCamera.transform.position;
		}

		private void ResetGlobalVFXBufferState( Camera renderingTarget, EEVFXBufferInfo bufferInfo ) {
			ResetGlobalVFXBufferState( renderingTarget, bufferInfo.RenderQueueLayer );
		}

		private void ResetGlobalVFXBufferState( Camera renderingTarget, int clearQueueLayer ) {
			Shader.SetGlobalFloat( "_EEVFX_Type", 0 );
			ClearBufferCompletely( renderingTarget, clearQueueLayer );
		}

		/// <summary>
		/// Shows the shared clear renderer on the given layer, 500 units forward. In play mode this
		/// is relative to its parent; in edit mode it is relative to the rendering camera's world
		/// position.
		/// </summary>
		private void ClearBufferCompletely( Camera renderingTarget, int renderQueueLayer ) {
			_clearBufferRenderer.gameObject.SetActive( true );
			_clearBufferRenderer.gameObject.layer		= renderQueueLayer;
			if ( Application.isPlaying ) {
				_clearBufferRenderer.transform.localPosition	= Vector3.forward * 500;
			}
			else {
				_clearBufferRenderer.transform.position	= renderingTarget.transform.position + Vector3.forward * 500;
			}
		}


		public static RenderTexture GetBufferTextureByVFXName( string vfxName ) {
			if ( string.IsNullOrEmpty( vfxName ) ) {
				return null;
			}

			if ( !_instance ) {
				return null;
			}

			var	map	= _instance._vfxBufferLookupCache;
			if ( map == null ) {
				return null;
			}

			if ( !map.TryGetValue(vfxName, out var targetTexture) ) {
				return null;
			}

			return targetTexture;
		}



		#region Resource
		[SerializeField]
		private	bool				_activate;

		/// <summary>
		/// Shared by all buffer cameras and set up again in each one's render callback.
		/// </summary>
		[SerializeField]
		private	Renderer			_clearBufferRenderer;
		[SerializeField]
		private	Renderer			_previousBufferRenderer;
		private	MaterialPropertyBlock	_previousBufferMaterialPropertyBlock;

		private	static	readonly	Rect	CAMERA_FULL_RECT	= new(0, 0, 1, 1);

		/// <summary>
		/// Set by the first activated manager's Awake and cleared in its OnDestroy; the static
		/// methods read it.
		/// </summary>
		private	static	EEVFXCameraBufferManager	_instance;



		private	Camera						_referenceCamera;
		private	PixelPerfectCamera			_referencePixelPerfectCamera;

		// 버퍼 카메라 딕셔너리
		private	Dictionary<Camera, EEVFXBufferInfo>		_bufferInfos;

		// VFX 데이터 기반 버퍼 텍스처 딕셔너리
		private	Dictionary<string, RenderTexture>		_vfxBufferLookupCache;
		#endregion
	}
}
