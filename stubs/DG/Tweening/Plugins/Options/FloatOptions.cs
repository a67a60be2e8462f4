// Stand-in for DOTween's plugin option structs (DG.Tweening.Plugins.Options): FloatOptions, VectorOptions, ColorOptions, PathOptions, NoOptions.
namespace DG.Tweening.Plugins.Options
{
    public interface IPlugOptions { void Reset(); }
    public struct FloatOptions : IPlugOptions { public bool snapping; public void Reset() => snapping = false; }
    public struct VectorOptions : IPlugOptions { public AxisConstraint axisConstraint; public bool snapping; public void Reset() { axisConstraint = AxisConstraint.None; snapping = false; } }
    public struct ColorOptions : IPlugOptions { public bool alphaOnly; public void Reset() => alphaOnly = false; }
    /// <summary>
    /// Only mode and isClosedPath here; DOTween's PathOptions also holds orientation and axis-lock
    /// settings.
    /// </summary>
    public struct PathOptions : IPlugOptions { public PathMode mode; public bool isClosedPath; public void Reset() { mode = PathMode.Ignore; isClosedPath = false; } }
    public struct NoOptions : IPlugOptions { public void Reset() { } }
}
