// Stand-in for Pathfinding.GraphModifier (A* Pathfinding Project): a component told about graph scans; AstarPath calls OnPreScan/OnPostScan.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public abstract class GraphModifier : MonoBehaviour
    {
        internal static readonly List<GraphModifier> active = new List<GraphModifier>();

        protected virtual void OnEnable() => active.Add(this);
        protected virtual void OnDisable() => active.Remove(this);

        public virtual void OnPreScan() { }
        public virtual void OnPostScan() { }
        public virtual void OnLatePostScan() { }
        public virtual void OnPostCacheLoad() { }
        public virtual void OnGraphsPostUpdate() { }
    }
}
