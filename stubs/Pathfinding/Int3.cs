// Stand-in for Pathfinding.Int3 (A* Pathfinding Project): an integer position in thousandths of a world unit.
using UnityEngine;

namespace Pathfinding
{
    public struct Int3
    {
        public const int Precision = 1000;
        public int x, y, z;
        public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
        public static explicit operator Int3(Vector3 v) => new Int3(Mathf.RoundToInt(v.x * Precision), Mathf.RoundToInt(v.y * Precision), Mathf.RoundToInt(v.z * Precision));
        public static explicit operator Vector3(Int3 i) => new Vector3(i.x / (float)Precision, i.y / (float)Precision, i.z / (float)Precision);
    }
}
