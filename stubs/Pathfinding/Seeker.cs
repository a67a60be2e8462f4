// Stand-in for Pathfinding.Seeker (A* Pathfinding Project): takes path requests and completes them on its next frame update, calling back with the path.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        public int traversableTags = -1;
        public int[] tagPenalties = new int[32];
        public OnPathDelegate pathCallback;

        Path _current;
        readonly List<(Path path, OnPathDelegate cb)> _pending = new List<(Path, OnPathDelegate)>();

        public Path GetCurrentPath() => _current;
        public bool IsDone() => _pending.Count == 0;
        public void CancelCurrentPathRequest(bool pool = true) => _pending.Clear();

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null) => StartPath(ABPath.Construct(start, end), callback);

        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            _pending.Clear();
            p.enabledTags = traversableTags;
            _pending.Add((p, callback ?? p.callback));
            _current = p;
            return p;
        }

        void Update()
        {
            if (_pending.Count == 0) return;
            var requests = _pending.ToArray();
            _pending.Clear();
            foreach (var (path, cb) in requests)
            {
                path.Calculate();
                pathCallback?.Invoke(path);
                cb?.Invoke(path);
            }
        }
    }
}
