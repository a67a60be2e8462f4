// Stand-in for Unity.Mathematics.math (Unity Mathematics package): the scalar and float3 functions used.
namespace Unity.Mathematics
{
    public static class math
    {
        public const float PI = 3.14159265358979323846f;
        public const float EPSILON = 1.1920928955078125e-7f;
        public static float sin(float x) => (float)System.Math.Sin(x);
        public static float cos(float x) => (float)System.Math.Cos(x);
        public static float sqrt(float x) => (float)System.Math.Sqrt(x);
        public static float abs(float x) => System.Math.Abs(x);
        /// <summary>
        /// If b is NaN this stub returns NaN, while Unity.Mathematics returns a; max does the same,
        /// so saturate(NaN) gives NaN here but 1 there.
        /// </summary>
        public static float min(float a, float b) => a < b ? a : b;
        public static float max(float a, float b) => a > b ? a : b;
        public static int min(int a, int b) => a < b ? a : b;
        public static int max(int a, int b) => a > b ? a : b;
        public static float clamp(float x, float a, float b) => max(a, min(b, x));
        public static float saturate(float x) => clamp(x, 0f, 1f);
        public static float lerp(float a, float b, float t) => a + (b - a) * t;
        public static float3 lerp(float3 a, float3 b, float t) => a + (b - a) * t;
        public static float dot(float3 a, float3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float length(float3 v) => sqrt(dot(v, v));
        public static float lengthsq(float3 v) => dot(v, v);
        public static float distance(float3 a, float3 b) => length(b - a);
        public static float3 cross(float3 a, float3 b) => new float3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float3 normalize(float3 v) => v / length(v);
        public static float3 normalizesafe(float3 v, float3 defaultvalue = default)
        {
            float len = dot(v, v);
            return len > 1.17549435e-38f ? v / sqrt(len) : defaultvalue;
        }
        public static float3 float3(float x, float y, float z) => new float3(x, y, z);
        public static float3 up() => new float3(0f, 1f, 0f);
        public static float3 forward() => new float3(0f, 0f, 1f);
    }
}
