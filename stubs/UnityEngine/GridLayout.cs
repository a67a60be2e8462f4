// Stand-in for UnityEngine.GridLayout (Unity grid module): rectangular cell layout conversions between cell, local and world.
namespace UnityEngine
{
    public class GridLayout : Behaviour
    {
        public enum CellLayout { Rectangle = 0, Hexagon = 1, Isometric = 2, IsometricZAsY = 3 }
        public enum CellSwizzle { XYZ = 0, XZY = 1, YXZ = 2, YZX = 3, ZXY = 4, ZYX = 5 }

        public virtual Vector3 cellSize { get; set; } = Vector3.one;
        public virtual Vector3 cellGap { get; set; }
        public virtual CellLayout cellLayout { get; set; }
        public virtual CellSwizzle cellSwizzle { get; set; }

        /// <summary>
        /// Every conversion uses this plain rectangular step: cellLayout and cellSwizzle are stored
        /// but ignored here, while in Unity hexagonal and isometric layouts and swizzles change the
        /// mapping.
        /// </summary>
        Vector3 Step => cellSize + cellGap;
        public Vector3 CellToLocal(Vector3Int cellPosition) => Vector3.Scale(cellPosition, Step);
        public Vector3 CellToLocalInterpolated(Vector3 cellPosition) => Vector3.Scale(cellPosition, Step);
        public Vector3Int LocalToCell(Vector3 localPosition)
        {
            var s = Step;
            return new Vector3Int(Mathf.FloorToInt(s.x != 0 ? localPosition.x / s.x : 0), Mathf.FloorToInt(s.y != 0 ? localPosition.y / s.y : 0), Mathf.FloorToInt(s.z != 0 ? localPosition.z / s.z : 0));
        }
        public Vector3 LocalToCellInterpolated(Vector3 localPosition)
        {
            var s = Step;
            return new Vector3(s.x != 0 ? localPosition.x / s.x : 0, s.y != 0 ? localPosition.y / s.y : 0, s.z != 0 ? localPosition.z / s.z : 0);
        }
        public Vector3 CellToWorld(Vector3Int cellPosition) => transform.TransformPoint(CellToLocal(cellPosition));
        public Vector3Int WorldToCell(Vector3 worldPosition) => LocalToCell(transform.InverseTransformPoint(worldPosition));
        public Vector3 LocalToWorld(Vector3 localPosition) => transform.TransformPoint(localPosition);
        public Vector3 WorldToLocal(Vector3 worldPosition) => transform.InverseTransformPoint(worldPosition);
        public Vector3 GetLayoutCellCenter() => new Vector3(cellSize.x / 2f, cellSize.y / 2f, 0f);
        public Bounds GetBoundsLocal(Vector3Int cellPosition) => new Bounds(CellToLocal(cellPosition) + GetLayoutCellCenter(), cellSize);
        public Vector3 GetCellCenterLocal(Vector3Int position) => CellToLocal(position) + GetLayoutCellCenter();
        public Vector3 GetCellCenterWorld(Vector3Int position) => transform.TransformPoint(GetCellCenterLocal(position));
    }
}
