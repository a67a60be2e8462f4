// Stand-in for UnityEngine.Camera (Unity engine), with CameraClearFlags: keeps its settings; world/screen conversions for an
// orthographic camera over its pixel rect. Renders nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        public Camera() { s_All.Add(this); }
        public static Camera main
        {
            get
            {
                foreach (var c in s_All) if (c != null && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        /// <summary>
        /// Unity's current is the camera now rendering and is null outside rendering; here it is
        /// always main.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras => s_All.FindAll(c => c != null && c.isActiveAndEnabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public Rect pixelRect
        {
            get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
            set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
        }
        public int pixelWidth => targetTexture != null ? targetTexture.width : (int)pixelRect.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : (int)pixelRect.height;
        public int scaledPixelWidth => pixelWidth;
        public int scaledPixelHeight => pixelHeight;
        /// <summary>
        /// The setter ignores the value, where Unity would fix the aspect until ResetAspect is
        /// called.
        /// </summary>
        public float aspect { get => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; set { } }

        float UnitsPerPixel => pixelHeight > 0 ? orthographicSize * 2f / pixelHeight : 0f;
        /// <summary>
        /// These conversions always treat the camera as orthographic and unrotated, whatever
        /// orthographic says, while Unity projects through the camera's full view and projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = position - transform.position;
            return new Vector3(p.x / UnitsPerPixel + pixelWidth / 2f + pixelRect.x, p.y / UnitsPerPixel + pixelHeight / 2f + pixelRect.y, p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - pixelRect.x - pixelWidth / 2f) * UnitsPerPixel + c.x, (position.y - pixelRect.y - pixelHeight / 2f) * UnitsPerPixel + c.y, position.z + c.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var s = WorldToScreenPoint(position);
            return new Vector3(pixelWidth > 0 ? (s.x - pixelRect.x) / pixelWidth : 0, pixelHeight > 0 ? (s.y - pixelRect.y) / pixelHeight : 0, s.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(new Vector3(position.x * pixelWidth + pixelRect.x, position.y * pixelHeight + pixelRect.y, position.z));
        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(pixelWidth > 0 ? (position.x - pixelRect.x) / pixelWidth : 0, pixelHeight > 0 ? (position.y - pixelRect.y) / pixelHeight : 0, position.z);
        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth + pixelRect.x, position.y * pixelHeight + pixelRect.y, position.z);
        /// <summary>
        /// Renders nothing here.
        /// </summary>
        public void Render() { }
        public void ResetAspect() { }
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic; orthographicSize = other.orthographicSize; fieldOfView = other.fieldOfView;
            nearClipPlane = other.nearClipPlane; farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor; clearFlags = other.clearFlags; rect = other.rect;
        }
    }
}
