/*
 * At Start, points Cinemachine shot clips in the director's timeline at virtual cameras found in
 * the scene. The serialized map goes from a track index to a second map, from clip order to camera
 * object name. For each Cinemachine track, the clips are sorted by start time, the clip at each
 * order is picked, and the shot's exposed VirtualCamera reference is set on the director. An empty
 * name selects CameraManager's player follow camera. A PlayableDirector must be on the same
 * GameObject.
 */
using Cinemachine;

using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    /// <summary>
    /// A serializable nested map: track index to IntStringDictionary, which maps clip order to
    /// camera name.
    /// </summary>
    [Serializable]
    public class Int_IntStringDictionaryDictonary : SerializableDictionary<int, IntStringDictionary> { }

    public class CinemachineClipBinder : MonoBehaviour
    {
        [SerializeField]
        private Int_IntStringDictionaryDictonary _bindingObjects = new();

        private PlayableDirector _playableDirector;

        private void Start()
        {
            _playableDirector = GetComponent<PlayableDirector>();
            Bind();
        }

        private void Bind()
        {
            IEnumerable<TrackAsset> trackAssets = (_playableDirector.playableAsset as TimelineAsset).GetOutputTracks();

            foreach (KeyValuePair<int, IntStringDictionary> trackPair in _bindingObjects)
            {
                IntStringDictionary clipOrderPair = trackPair.Value;

                // Track keys are offset by one, so key 0 reads the second output track. A key past
                // the end makes ElementAt throw.
                if (trackAssets.ElementAt<TrackAsset>(trackPair.Key + 1) is CinemachineTrack cinemachineTrack)
                {
                    TimelineClip[] cinemachineClips = cinemachineTrack.GetClips().ToArray();

                    // Sorting by start time makes order 0 the earliest clip on the track, whatever
                    // order GetClips returns.
                    Array.Sort(cinemachineClips, (clip1, clip2) => clip1.start.CompareTo(clip2.start));

                    foreach (KeyValuePair<int, string> orderPair in clipOrderPair)
                    {
                        int keyOrder = orderPair.Key;
                        string cameraNickName = orderPair.Value;
                        CinemachineShot cinemachineShot = cinemachineClips.ElementAt<TimelineClip>(keyOrder).asset as CinemachineShot;

                        CinemachineVirtualCamera virtualCam;

                        if (string.IsNullOrEmpty(cameraNickName))
                        {
                            virtualCam = CameraManager.Instance.PlayerFollowCamera;
                        }
                        else
                        {
                            virtualCam = GameObject.Find(cameraNickName)?.GetComponent<CinemachineVirtualCamera>();
                        }

                        // The warning does not stop the assignment, so the shot's camera reference
                        // is then set to null.
                        if (virtualCam == null)
                        {
                            Debug.LogWarning($"{_playableDirector.playableAsset.name}의 {trackPair.Key}번째 트랙에 '{cameraNickName}' 이름을 가진 카메라가 없습니다.");
                        }

                        // The director's exposed-reference table is keyed by the shot's
                        // exposedName, so the binding is stored on this director and not in the
                        // shared timeline asset.
                        _playableDirector.SetReferenceValue(cinemachineShot.VirtualCamera.exposedName, virtualCam);
                    }
                }
                else
                {
                    Debug.LogWarning($"{_playableDirector.playableAsset.name}의 {trackPair.Key}번째 트랙은 Cinemachine 트랙이 아닙니다.");
                }
            }
        }
    }
}
