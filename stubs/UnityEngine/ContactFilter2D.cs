// Stand-in for UnityEngine.ContactFilter2D (Unity Physics2D module): the filter settings of a 2D query, with their tests.
namespace UnityEngine
{
    public struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public bool useDepth;
        public bool useOutsideDepth;
        public bool useNormalAngle;
        public bool useOutsideNormalAngle;
        public LayerMask layerMask;
        public float minDepth;
        public float maxDepth;
        public float minNormalAngle;
        public float maxNormalAngle;
        public bool isFiltering => !useTriggers || useLayerMask || useDepth || useNormalAngle;
        public ContactFilter2D NoFilter()
        {
            useTriggers = true; useLayerMask = false; useDepth = false; useOutsideDepth = false; useNormalAngle = false; useOutsideNormalAngle = false;
            layerMask = -1; minDepth = float.NegativeInfinity; maxDepth = float.PositiveInfinity; minNormalAngle = 0; maxNormalAngle = 359.9999f;
            return this;
        }
        public void SetLayerMask(LayerMask layerMask) { this.layerMask = layerMask; useLayerMask = true; }
        public void ClearLayerMask() => useLayerMask = false;
        public void SetDepth(float minDepth, float maxDepth) { this.minDepth = minDepth; this.maxDepth = maxDepth; useDepth = true; }
        public void ClearDepth() => useDepth = false;
        public void SetNormalAngle(float minNormalAngle, float maxNormalAngle) { this.minNormalAngle = minNormalAngle; this.maxNormalAngle = maxNormalAngle; useNormalAngle = true; }
        public void ClearNormalAngle() => useNormalAngle = false;
        public bool IsFilteringTrigger(Collider2D collider) => !useTriggers && collider.isTrigger;
        public bool IsFilteringLayerMask(GameObject obj) => useLayerMask && (layerMask.value & (1 << obj.layer)) == 0;
        public bool IsFilteringDepth(GameObject obj)
        {
            if (!useDepth) return false;
            float z = obj.transform.position.z;
            bool inside = z >= minDepth && z <= maxDepth;
            return useOutsideDepth ? inside : !inside;
        }
    }
}
