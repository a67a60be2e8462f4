// Stand-in for UnityEngine.PhysicsMaterial2D (Unity Physics2D module): friction and bounciness kept.
namespace UnityEngine
{
    public sealed class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;
        public float bounciness { get; set; }
    }
}
