// Stand-in for UnityEngine.Splines.ExtrusionShapes.IExtrudeShape (Unity Splines): the cross-section contract of spline extrusion.
namespace UnityEngine.Splines.ExtrusionShapes
{
    public interface IExtrudeShape
    {
        int SideCount { get; }
        Vector2 GetPosition(float t, int index);
    }
}
