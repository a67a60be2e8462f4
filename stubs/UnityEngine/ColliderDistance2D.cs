// Stand-in for UnityEngine.ColliderDistance2D (Unity Physics2D module): the result of Physics2D.Distance.
namespace UnityEngine
{
    public struct ColliderDistance2D
    {
        public Vector2 pointA { get; set; }
        public Vector2 pointB { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public bool isOverlapped => distance < 0f;
        public bool isValid { get; set; }
    }
}
