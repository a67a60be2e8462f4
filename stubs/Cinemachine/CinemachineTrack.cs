// Stand-in for CinemachineTrack (Cinemachine 2.x Timeline track, global namespace as in that version): holds CinemachineShot clips.
using Cinemachine;
using UnityEngine.Timeline;

[TrackClipType(typeof(CinemachineShot))]
[TrackBindingType(typeof(CinemachineBrain))]
public class CinemachineTrack : TrackAsset { }
