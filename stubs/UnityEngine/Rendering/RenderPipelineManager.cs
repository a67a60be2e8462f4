// Stand-in for UnityEngine.Rendering.RenderPipelineManager (Unity SRP), with ScriptableRenderContext: the camera rendering
// events; nothing renders, so they are raised only by whoever renders.
using System;

namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext { }

    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera> beginCameraRendering;
        public static event Action<ScriptableRenderContext, Camera> endCameraRendering;
        public static event Action<ScriptableRenderContext, Camera[]> beginFrameRendering;
        public static event Action<ScriptableRenderContext, Camera[]> endFrameRendering;
        internal static void RaiseBeginCamera(Camera camera) => beginCameraRendering?.Invoke(default, camera);
        internal static void RaiseEndCamera(Camera camera) => endCameraRendering?.Invoke(default, camera);
    }
}
