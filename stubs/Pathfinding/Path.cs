// Stand-in for A* Pathfinding Project paths (Pathfinding): Path, ABPath, RandomPath, FleePath and OnPathDelegate; with no graphs a path is the straight line to its end point; this file holds the family.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public enum PathCompleteState { NotCalculated = 0, Error = 1, Complete = 2, Partial = 3 }

    public abstract class Path
    {
        public List<Vector3> vectorPath = new List<Vector3>();
        public List<GraphNode> path = new List<GraphNode>();
        public OnPathDelegate callback;
        public PathCompleteState CompleteState { get; protected set; }
        public bool error => CompleteState == PathCompleteState.Error;
        public string errorLog { get; protected set; } = "";
        public int enabledTags = -1;

        public bool IsDone() => CompleteState != PathCompleteState.NotCalculated;
        public void Claim(object o) { }
        public void Release(object o, bool silent = false) { }

        public float GetTotalLength()
        {
            float len = 0;
            for (int i = 1; i < vectorPath.Count; i++) len += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
            return len;
        }

        protected abstract Vector3 Start { get; }
        protected abstract Vector3 End();

        internal void Calculate()
        {
            var start = Start;
            var end = End();
            vectorPath = new List<Vector3> { start, end };
            path = new List<GraphNode> { new GraphNode { position = start }, new GraphNode { position = end } };
            CompleteState = PathCompleteState.Complete;
        }
    }

    public class ABPath : Path
    {
        public Vector3 startPoint, endPoint, originalStartPoint, originalEndPoint;

        public static ABPath Construct(Vector3 start, Vector3 end, OnPathDelegate callback = null) =>
            new ABPath { startPoint = start, endPoint = end, originalStartPoint = start, originalEndPoint = end, callback = callback };

        protected override Vector3 Start => startPoint;
        protected override Vector3 End() => endPoint;
    }

    public class RandomPath : ABPath
    {
        public int searchLength;
        public int spread = 5000;
        public float aimStrength;
        public Vector3 aim;

        public static RandomPath Construct(Vector3 start, int length, OnPathDelegate callback = null) =>
            new RandomPath { startPoint = start, originalStartPoint = start, searchLength = length, callback = callback };

        protected override Vector3 End()
        {
            float dist = (searchLength + Random.Range(0, Mathf.Max(0, spread))) / 1000f;
            Vector3 dir = Random.insideUnitCircle.normalized;
            if (aimStrength > 0 && aim != startPoint) dir = Vector3.Lerp(dir, (aim - startPoint).normalized, Mathf.Clamp01(aimStrength)).normalized;
            return endPoint = startPoint + dir * dist;
        }
    }

    public class FleePath : RandomPath
    {
        public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback = null)
        {
            var p = new FleePath { startPoint = start, originalStartPoint = start, searchLength = searchLength, callback = callback };
            p.aim = start + (start - avoid);
            p.aimStrength = 1;
            return p;
        }
    }
}
