// Stand-in for Pathfinding.Seeker (A* Pathfinding Project): starts path requests; each is calculated and handed back on
// the next frame, as the real pathfinder does.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        public int traversableTags = -1;
        public int[] tagPenalties = new int[32];
        public int graphMask = -1;
        public OnPathDelegate pathCallback;
        public OnPathDelegate preProcessPath;
        public OnPathDelegate postProcessPath;
        Path _current;
        OnPathDelegate _currentCallback;

        public Path GetCurrentPath() => _current;
        public bool IsDone() => _current == null || _current.IsDone();
        public void CancelCurrentPathRequest(bool pool = true)
        {
            if (_current != null && !_current.IsDone()) { _current.FailWithError("Canceled by script"); AstarPath.Pending.Remove((this, _current)); }
        }

        public Path StartPath(Vector3 start, Vector3 end) => StartPath(start, end, null);
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback) => StartPath(ABPath.Construct(start, end), callback);
        /// <summary>
        /// The graphMask argument is ignored in this stub, while the A* Pathfinding Project Seeker
        /// limits the search to the graphs the mask selects.
        /// </summary>
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback, int graphMask) => StartPath(start, end, callback);
        /// <summary>
        /// preProcessPath is never invoked in this stub, while the A* Pathfinding Project Seeker
        /// calls it on a path before queuing it.
        /// </summary>
        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            CancelCurrentPathRequest();
            p.enabledTags = traversableTags;
            p.tagPenalties = tagPenalties;
            p.PipelineState = PathState.PathQueue;
            _current = p;
            _currentCallback = callback ?? pathCallback;
            AstarPath.Pending.Add((this, p));
            return p;
        }

        internal void Complete(Path p)
        {
            if (p != _current) return;
            p.Calculate();
            postProcessPath?.Invoke(p);
            _currentCallback?.Invoke(p);
            p.callback?.Invoke(p);
        }
    }
}
