// Stand-in for UnityEngine.Experimental.Rendering.Universal.PixelPerfectCamera (URP 2D): reference resolution and snapping
// settings (and the serialized filter mode) kept; RoundToPixel snaps to the asset pixel grid.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        public enum CropFrame { None = 0, Pillarbox = 1, Letterbox = 2, Windowbox = 3, StretchFill = 4 }
        public enum GridSnapping { None = 0, PixelSnapping = 1, UpscaleRenderTexture = 2 }
        [SerializeField] FilterMode m_FilterMode = FilterMode.Bilinear;
        public CropFrame cropFrame { get; set; }
        public GridSnapping gridSnapping { get; set; }
        public int assetsPPU { get; set; } = 100;
        public int refResolutionX { get; set; } = 320;
        public int refResolutionY { get; set; } = 180;
        public bool upscaleRT { get => gridSnapping == GridSnapping.UpscaleRenderTexture; set => gridSnapping = value ? GridSnapping.UpscaleRenderTexture : GridSnapping.None; }
        public bool pixelSnapping { get => gridSnapping == GridSnapping.PixelSnapping; set => gridSnapping = value ? GridSnapping.PixelSnapping : GridSnapping.None; }
        public bool stretchFill { get => cropFrame == CropFrame.StretchFill; set => cropFrame = value ? CropFrame.StretchFill : CropFrame.None; }
        public bool cropFrameX { get; set; }
        public bool cropFrameY { get; set; }
        public int pixelRatio => Mathf.Max(1, Mathf.Min(Screen.width / Mathf.Max(1, refResolutionX), Screen.height / Mathf.Max(1, refResolutionY)));
        public float orthographicSize => refResolutionY * 0.5f / Mathf.Max(1, assetsPPU);
        public bool isRunning => isActiveAndEnabled;
        public Vector3 RoundToPixel(Vector3 position)
        {
            float unitsPerPixel = 1f / Mathf.Max(1, assetsPPU);
            return new Vector3(Mathf.Round(position.x / unitsPerPixel) * unitsPerPixel, Mathf.Round(position.y / unitsPerPixel) * unitsPerPixel, position.z);
        }
        /// <summary>
        /// The target size is ignored and orthographicSize always comes back; the URP camera
        /// instead works from the size it is given.
        /// </summary>
        public float CorrectCinemachineOrthoSize(float targetOrthoSize) => orthographicSize;
    }
}
