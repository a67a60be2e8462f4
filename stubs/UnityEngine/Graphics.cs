// Stand-in for UnityEngine.Graphics (Unity engine rendering): calls accepted, nothing rendered.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
        public static void Blit(Texture source, Material mat, int pass = -1) { }
        public static void CopyTexture(Texture src, Texture dst) { }
        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer) { }
        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }
}
