// Stand-in for Pathfinding.Path, ABPath, RandomPath and FleePath (A* Pathfinding Project), with OnPathDelegate and
// PathCompleteState: paths over open ground (no obstacles are known), straight from start to end; a random path goes its
// length toward the aim or a random direction, a flee path its length away from the avoided point.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);
    public enum PathCompleteState { NotCalculated = 0, Error = 1, Complete = 2, Partial = 3 }
    public enum PathState { Created = 0, PathQueue = 1, Processing = 2, ReturnQueue = 3, Returned = 4 }

    public abstract class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public List<GraphNode> path = new List<GraphNode>();
        public OnPathDelegate callback;
        public NNConstraint nnConstraint = NNConstraint.Default;
        public int enabledTags = -1;
        public int[] tagPenalties;
        public PathCompleteState CompleteState { get; protected set; }
        public PathState PipelineState { get; internal set; }
        public bool error => CompleteState == PathCompleteState.Error;
        public string errorLog { get; protected set; } = "";
        public float duration { get; internal set; }
        public bool IsDone() => PipelineState == PathState.Returned;
        /// <summary>
        /// Claim and Release do nothing in this stub. In the A* Pathfinding Project they count
        /// claims on a path so that it can be pooled once every claim is released.
        /// </summary>
        public void Claim(object o) { }
        public void Release(object o, bool silent = false) { }
        public void BlockUntilCalculated() { if (!IsDone()) Calculate(); }
        public float GetTotalLength()
        {
            float total = 0;
            for (int i = 1; i < vectorPath.Count; i++) total += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
            return total;
        }
        public void FailWithError(string msg) { CompleteState = PathCompleteState.Error; errorLog += msg; }

        protected abstract Vector3 StartPoint { get; }
        protected abstract Vector3 EndPoint();
        internal void Calculate()
        {
            if (CompleteState != PathCompleteState.Error)
            {
                var start = StartPoint; var end = EndPoint();
                vectorPath = new List<Vector3> { start, end };
                path = new List<GraphNode> { new PointNode(start), new PointNode(end) };
                CompleteState = PathCompleteState.Complete;
            }
            PipelineState = PathState.Returned;
        }
    }

    public class ABPath : Path
    {
        public Vector3 startPoint, endPoint, originalStartPoint, originalEndPoint;
        public GraphNode startNode, endNode;
        protected override Vector3 StartPoint => startPoint;
        protected override Vector3 EndPoint() => endPoint;
        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null) =>
            new ABPath { startPoint = start, endPoint = end, originalStartPoint = start, originalEndPoint = end, callback = callback };
    }

    public class RandomPath : ABPath
    {
        public int searchLength;
        public int spread = 5000;
        public float aimStrength;
        public Vector3 aim;
        protected override Vector3 EndPoint()
        {
            float length = (searchLength + Random.Range(0, spread + 1)) / (float)Int3.Precision;
            Vector3 dir = aimStrength > 0 && aim != startPoint ? (aim - startPoint).normalized : (Vector3)Random.insideUnitCircle.normalized;
            return endPoint = startPoint + dir * length;
        }
        public static RandomPath Construct(Vector3 start, int length, OnPathDelegate callback = null) =>
            new RandomPath { startPoint = start, originalStartPoint = start, searchLength = length, aim = start, callback = callback };
    }

    public class FleePath : RandomPath
    {
        public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback = null) =>
            new FleePath { startPoint = start, originalStartPoint = start, searchLength = searchLength, aim = start - (avoid - start) * 10, aimStrength = 1f, callback = callback };
    }
}
