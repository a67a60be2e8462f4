// Stand-in for UnityEngine.Grid (Unity grid module): the layout a Tilemap places its cells on.
namespace UnityEngine
{
    public sealed class Grid : GridLayout
    {
        public static Vector3 Swizzle(CellSwizzle swizzle, Vector3 position) => position;
        public static Vector3 InverseSwizzle(CellSwizzle swizzle, Vector3 position) => position;
    }
}
