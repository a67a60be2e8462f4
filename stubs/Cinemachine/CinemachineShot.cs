// Stand-in for CinemachineShot (Cinemachine 2.x Timeline clip, global namespace as in that version): a timeline clip
// naming the virtual camera to show; kept, not switched.
using Cinemachine;
using UnityEngine;
using UnityEngine.Playables;

public sealed class CinemachineShot : PlayableAsset
{
    public string DisplayName;
    public ExposedReference<CinemachineVirtualCameraBase> VirtualCamera;

    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Create(graph);
}
