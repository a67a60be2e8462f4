// Stand-in for UnityEngine.BoundsInt (Unity engine): integer box.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct BoundsInt : IEquatable<BoundsInt>
    {
        [SerializeField] Vector3Int m_Position, m_Size;
        public BoundsInt(Vector3Int position, Vector3Int size) { m_Position = position; m_Size = size; }
        public BoundsInt(int xMin, int yMin, int zMin, int sizeX, int sizeY, int sizeZ) : this(new Vector3Int(xMin, yMin, zMin), new Vector3Int(sizeX, sizeY, sizeZ)) { }
        public Vector3Int position { get => m_Position; set => m_Position = value; }
        public Vector3Int size { get => m_Size; set => m_Size = value; }
        public int x { get => m_Position.x; set => m_Position.x = value; }
        public int y { get => m_Position.y; set => m_Position.y = value; }
        public int z { get => m_Position.z; set => m_Position.z = value; }
        public Vector3 center => new Vector3(x + m_Size.x / 2f, y + m_Size.y / 2f, z + m_Size.z / 2f);
        public Vector3Int min { get => new Vector3Int(xMin, yMin, zMin); set { xMin = value.x; yMin = value.y; zMin = value.z; } }
        public Vector3Int max { get => new Vector3Int(xMax, yMax, zMax); set { xMax = value.x; yMax = value.y; zMax = value.z; } }
        public int xMin { get => Math.Min(m_Position.x, m_Position.x + m_Size.x); set { var old = xMax; m_Position.x = value; m_Size.x = old - value; } }
        public int yMin { get => Math.Min(m_Position.y, m_Position.y + m_Size.y); set { var old = yMax; m_Position.y = value; m_Size.y = old - value; } }
        public int zMin { get => Math.Min(m_Position.z, m_Position.z + m_Size.z); set { var old = zMax; m_Position.z = value; m_Size.z = old - value; } }
        public int xMax { get => Math.Max(m_Position.x, m_Position.x + m_Size.x); set => m_Size.x = value - m_Position.x; }
        public int yMax { get => Math.Max(m_Position.y, m_Position.y + m_Size.y); set => m_Size.y = value - m_Position.y; }
        public int zMax { get => Math.Max(m_Position.z, m_Position.z + m_Size.z); set => m_Size.z = value - m_Position.z; }
        public void SetMinMax(Vector3Int minPosition, Vector3Int maxPosition) { m_Position = minPosition; m_Size = maxPosition - minPosition; }
        public bool Contains(Vector3Int p) => p.x >= xMin && p.y >= yMin && p.z >= zMin && p.x < xMax && p.y < yMax && p.z < zMax;
        /// <summary>
        /// Unity moves the position inside b and then shortens the size, while this stub keeps min
        /// at the larger of both mins: a box at x 10, size 5, clamped to 0 to 5, gets position 5,
        /// size 0 in Unity, but position 10, size 0 here.
        /// </summary>
        public void ClampToBounds(BoundsInt b) { var mn = Vector3Int.Max(min, b.min); var mx = Vector3Int.Min(max, b.max); SetMinMax(mn, Vector3Int.Max(mn, mx)); }
        public IEnumerable<Vector3Int> allPositionsWithin
        {
            get { for (int zz = zMin; zz < zMax; zz++) for (int yy = yMin; yy < yMax; yy++) for (int xx = xMin; xx < xMax; xx++) yield return new Vector3Int(xx, yy, zz); }
        }
        public static bool operator ==(BoundsInt a, BoundsInt b) => a.m_Position == b.m_Position && a.m_Size == b.m_Size;
        public static bool operator !=(BoundsInt a, BoundsInt b) => !(a == b);
        public bool Equals(BoundsInt o) => this == o;
        public override bool Equals(object o) => o is BoundsInt b && this == b;
        public override int GetHashCode() => HashCode.Combine(m_Position, m_Size);
        public override string ToString() => $"Position: {m_Position}, Size: {m_Size}";
    }
}
