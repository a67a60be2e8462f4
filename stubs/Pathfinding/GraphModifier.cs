// Stand-in for Pathfinding.GraphModifier (A* Pathfinding Project): a component told about graph scans and updates.
using UnityEngine;

namespace Pathfinding
{
    public abstract class GraphModifier : MonoBehaviour
    {
        public virtual void OnPreScan() { }
        public virtual void OnPostScan() { }
        public virtual void OnLatePostScan() { }
        public virtual void OnPostCacheLoad() { }
        public virtual void OnGraphsPreUpdate() { }
        public virtual void OnGraphsPostUpdate() { }
    }
}
