/*
 * Holds one VFX buffer's settings, copied from its data asset when constructed, along with the two
 * render textures and the buffer camera that the manager assigns. The manager calls RefreshBuffer
 * when the screen size changes; it rebuilds both textures only when the clamped size differs from
 * the current one. The manager calls CacheCurrentBuffer each frame before the buffer camera
 * renders, so PreviousBuffer holds the last frame's output. Dispose releases the textures, and any
 * RefreshBuffer call after that returns null.
 */
using TalviNex.EntityEnvironmentVFX.Data;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;


namespace TalviNex.EntityEnvironmentVFX {
	class EEVFXBufferInfo : System.IDisposable {
		public EEVFXBufferInfo( EEVFXData data ) {
			Data	= data;

			ShaderParamName_BufferTexture		= Data.ShaderParamName_BufferTexture;
			UseAbsolutePositionOnPreviousBuffer	= data.UseAbsolutePreviousBufferPosition;
			RenderQueueLayer	= data.BufferQueueLayer;
			BufferFormat		= data.BufferFormat;
			UsePreviousFrameBuffer			= data.EnablePreviousBufferFrame;
			SubtractBufferColorAmount		= data.SubtractBufferColorAmount;
		}



		public	string	Name => Data?.Name ?? "N/A";

		public	RenderTexture	CurrentBuffer	{ get; private set; }
		public	RenderTexture	PreviousBuffer	{ get; private set; }


		/// <summary>
		/// Each side is clamped between the reference resolution and that resolution times the
		/// accuracy multiplier. With a 320x180 reference and multiplier 2, a 3840x2160 request
		/// becomes 640x360. Textures are rebuilt only when this clamped size changes, and the old
		/// pair is released first.
		/// </summary>
		internal RenderTexture RefreshBuffer( int width, int height, RenderTextureFormat format ) {
			if ( _disposed ) {
				return null;
			}

			Vector2Int	referenceResolution		= EEVFXSettings.ReferenceResolution;
			int			bufferAccuracyMultiplier	= EEVFXSettings.BufferAccuracyMultiplier;
			width	= Mathf.Clamp( width, referenceResolution.x, referenceResolution.x * bufferAccuracyMultiplier );
			height	= Mathf.Clamp( height, referenceResolution.y, referenceResolution.y * bufferAccuracyMultiplier );
			if ( ( CurrentBufferWidth == width ) && ( CurrentBufferHeight == height ) ) {
				return CurrentBuffer;
			}

			ReleaseBuffer();

			CurrentBuffer	= new RenderTexture( width, height, depth:0, format );
			PreviousBuffer	= new RenderTexture( width, height, depth:0, format );
			CurrentBuffer.filterMode	= FilterMode.Point;
			PreviousBuffer.filterMode	= FilterMode.Point;
			CurrentBuffer.useMipMap	= false;
			PreviousBuffer.useMipMap	= false;

			CurrentBufferWidth	= width;
			CurrentBufferHeight	= height;

			Debug.Log( $"[{nameof(EEVFXBufferInfo)}] {Data.Name} 버퍼 갱신됨" );

			return CurrentBuffer;
		}

		/// <summary>
		/// Clears PreviousBuffer to transparent, restores whichever render target was active, then
		/// copies CurrentBuffer into it. PreviousBuffer still holds last frame's image after the
		/// camera draws over CurrentBuffer.
		/// </summary>
		internal void CacheCurrentBuffer() {
			var prev = RenderTexture.active;
			RenderTexture.active = PreviousBuffer;
			GL.Clear( clearDepth:true, clearColor:true, Color.clear );
			RenderTexture.active = prev;
	
			Graphics.Blit( CurrentBuffer, PreviousBuffer );
		}


		public void Dispose() {
			ReleaseBuffer();
			Data	= null;
			Camera	= null;
			PixelPerfectCamera	= null;

			_disposed	= true;
		}

		private void ReleaseBuffer() {
			if ( CurrentBuffer ) {
				CurrentBuffer.Release();
			}

			if ( PreviousBuffer ) {
				PreviousBuffer.Release();
			}

			CurrentBuffer	= null;
			PreviousBuffer	= null;
		}


		#region Resource
		public	EEVFXData				Data;
		public	Camera					Camera;
		public	PixelPerfectCamera		PixelPerfectCamera;
		public	string					ShaderParamName_BufferTexture;
		public	int						RenderQueueLayer;
		public	RenderTextureFormat		BufferFormat;
		public	bool					UsePreviousFrameBuffer;
		public	Vector4					SubtractBufferColorAmount;
		public	bool					UseAbsolutePositionOnPreviousBuffer;
		/// <summary>
		/// World position of the main camera at this buffer's last render, used to offset the
		/// previous-frame image.
		/// </summary>
		public	Vector3					PreviousCameraPosition;
		
		public	int						CurrentBufferWidth;
		public	int						CurrentBufferHeight;

		private	bool					_disposed	= false;
		#endregion
	}
}
