// Stand-in for UnityEngine.SpriteMaskInteraction (Unity 2D).
namespace UnityEngine
{
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }
}
