// Stand-in for UnityEngine.GL (Unity low-level graphics): calls accepted, nothing drawn.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1, TRIANGLES = 4, QUADS = 7, LINE_STRIP = 2, TRIANGLE_STRIP = 5;
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth = 1f) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Vertex3(float x, float y, float z) { }
        public static void Vertex(Vector3 v) { }
        public static void Color(Color c) { }
    }
}
