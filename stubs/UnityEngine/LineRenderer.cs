// Stand-in for UnityEngine.LineRenderer (Unity engine): keeps its points and styling.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LineAlignment { View = 0, TransformZ = 1 }
    public enum LineTextureMode { Stretch = 0, Tile = 1, DistributePerSegment = 2, RepeatPerSegment = 3 }

    public class LineRenderer : Renderer
    {
        readonly List<Vector3> _points = new List<Vector3>();
        public int positionCount
        {
            get => _points.Count;
            set { while (_points.Count < value) _points.Add(Vector3.zero); if (_points.Count > value) _points.RemoveRange(value, _points.Count - value); }
        }
        public bool useWorldSpace { get; set; } = true;
        public bool loop { get; set; }
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public AnimationCurve widthCurve { get; set; }
        public Gradient colorGradient { get; set; }
        public LineAlignment alignment { get; set; }
        public LineTextureMode textureMode { get; set; }
        public int numCapVertices { get; set; }
        public int numCornerVertices { get; set; }
        public void SetPosition(int index, Vector3 position) => _points[index] = position;
        public Vector3 GetPosition(int index) => _points[index];
        /// <summary>
        /// Here the array replaces the stored points, so positionCount becomes the array length;
        /// Unity writes only into the first positionCount points and leaves the count unchanged.
        /// </summary>
        public void SetPositions(Vector3[] positions) { _points.Clear(); _points.AddRange(positions); }
        public int GetPositions(Vector3[] positions) { int n = System.Math.Min(positions.Length, _points.Count); _points.CopyTo(0, positions, 0, n); return n; }
    }
}
