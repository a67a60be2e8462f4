// Stand-in for UnityEngine.CircleCollider2D (Unity Physics2D module): radius kept.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.one * radius * 2f * Mathf.Abs(transform.lossyScale.x));
    }
}
