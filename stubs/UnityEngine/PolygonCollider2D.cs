// Stand-in for UnityEngine.PolygonCollider2D (Unity Physics2D module): paths of points kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
        readonly List<Vector2[]> _paths = new List<Vector2[]> { new Vector2[0] };
        public bool autoTiling { get; set; }
        public int pathCount
        {
            get => _paths.Count;
            set { while (_paths.Count < value) _paths.Add(new Vector2[0]); if (_paths.Count > value) _paths.RemoveRange(value, _paths.Count - value); }
        }
        public Vector2[] points { get => _paths[0]; set => _paths[0] = value ?? new Vector2[0]; }
        public int GetTotalPointCount() { int n = 0; foreach (var p in _paths) n += p.Length; return n; }
        public Vector2[] GetPath(int index) => (Vector2[])_paths[index].Clone();
        public int GetPath(int index, List<Vector2> points) { points.Clear(); points.AddRange(_paths[index]); return points.Count; }
        public void SetPath(int index, Vector2[] points) { pathCount = System.Math.Max(pathCount, index + 1); _paths[index] = (Vector2[])points.Clone(); }
        public void SetPath(int index, List<Vector2> points) => SetPath(index, points.ToArray());
        /// <summary>
        /// The body is empty, so the paths are left unchanged. In Unity this call replaces them
        /// with a regular polygon of the given sides, scale and offset.
        /// </summary>
        public void CreatePrimitive(int sides, Vector2 scale, Vector2 offset) { }
        public override Bounds bounds
        {
            get
            {
                bool any = false; var b = new Bounds();
                foreach (var path in _paths)
                    foreach (var p in path)
                    {
                        var w = transform.TransformPoint(p + offset);
                        if (!any) { b = new Bounds(w, Vector3.zero); any = true; } else b.Encapsulate(w);
                    }
                return any ? b : base.bounds;
            }
        }
    }
}
