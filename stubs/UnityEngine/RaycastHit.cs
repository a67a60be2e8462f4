// Stand-in for UnityEngine.RaycastHit and ContactPoint (Unity engine, 3D physics): plain values, no 3D physics. One family, one file.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float separation { get; set; }
    }
}
