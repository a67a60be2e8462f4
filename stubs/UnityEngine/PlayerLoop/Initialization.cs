// Stand-in for the UnityEngine.PlayerLoop phase markers (Unity engine): types only (the loop itself is UnityEngine.PlayerLoopRunner).
namespace UnityEngine.PlayerLoop
{
    public struct Initialization { }
    public struct EarlyUpdate { }
    public struct PreLateUpdate { }
    public struct PostLateUpdate { }
}
