/*
 * Binds timeline tracks to scene objects found by name, using a serialized map from track index to
 * object name. Root tracks are flattened depth-first with group tracks expanded, and a leading
 * track named "Markers" is skipped when counting indices. Binding runs at Start, and on each play
 * when _bindOnPlay is set. It also runs from the inspector buttons. It stops at the first name
 * that cannot be found, leaving earlier bindings in place.
 */
using System.Collections.Generic;
using System.Linq;

using NaughtyAttributes;

using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace TalviNex
{
    /// <summary>
    /// Serializable int-to-string map; CinemachineClipBinder also uses it as its inner
    /// clip-order-to-camera map.
    /// </summary>
    [System.Serializable]
    public class IntStringDictionary : SerializableDictionary<int, string> { }

    public class TimelineTrackBinder : MonoBehaviour
    {
        [SerializeField]
        private IntStringDictionary _bindingObjects = new();

        [SerializeField]
        private PlayableDirector _playableDirector;

        [SerializeField]
        private bool _bindOnPlay;

        /// <summary>
        /// Fills in the director from the same GameObject while editing, when none is assigned.
        /// </summary>
        private void OnValidate()
        {
            if (_playableDirector == null)
            {
                _playableDirector = GetComponent<PlayableDirector>();
            }
        }

        private void Start()
        {
            BindObjectsToTimeline();
        }

        /// <summary>
        /// OnEnable runs before Start, so the director may not be assigned yet and is looked up
        /// here as well.
        /// </summary>
        private void OnEnable()
        {
            if (_playableDirector == null)
            {
                _playableDirector = GetComponent<PlayableDirector>();
            }

            _playableDirector.played += PlayableDirector_Played;
        }

        private void OnDisable()
        {
            _playableDirector.played -= PlayableDirector_Played;
        }

        /// <summary>
        /// Without _bindOnPlay, the bindings made at Start or from the buttons are the only ones.
        /// </summary>
        private void PlayableDirector_Played(PlayableDirector sender)
        {
            if (_bindOnPlay)
            {
                BindObjectsToTimeline();
            }
        }

        [Button("타임라인 플레이 해 보기")]
        public void PlayTimeline()
        {
            BindObjectsToTimeline();
            _playableDirector.Play();
        }

        [Button("오브젝트 바인드 실시", EButtonEnableMode.Editor), ContextMenu("Bind Objects to Timeline")]
        public void BindObjectsToTimeline()
        {
            IEnumerable<TrackAsset> trackAssets = (_playableDirector.playableAsset as TimelineAsset).GetRootTracks();

            List<TrackAsset> bindableTrackAssets = new();
            CollectBindableTracks(trackAssets, ref bindableTrackAssets);

            int skipMarkerTrackCount = 0;
            // If the first collected track is named "Markers", every key moves up by one, so key 0
            // binds the track at list index 1. Any() guards against a timeline with no tracks.
            if (bindableTrackAssets.Any() && bindableTrackAssets.First().name.Equals("Markers"))
            {
                skipMarkerTrackCount = 1;
            }

            // Caches the object found for each adjusted track index.
            Dictionary<int, GameObject> findTemp = new();
            foreach (KeyValuePair<int, string> pair in _bindingObjects)
            {
                int key = pair.Key + skipMarkerTrackCount;
                if (!findTemp.ContainsKey(key))
                {
                    GameObject findObj = GameObject.Find(pair.Value);
                    if (findObj != null)
                    {
                        findTemp.Add(key, findObj);
                    }
                    else
                    {
                        // The early return leaves bindings already set in this loop in place and
                        // sets none of the later ones.
                        Debug.LogError($"[타임라인_트랙 바인딩_실패] {pair.Key}번째 트랙에 해당하는 {pair.Value}의 이름을 가진 오브젝트를 찾을 수 없었습니다! 바인딩을 중지합니다.");
                        return;
                    }
                }

                // A key at or past the number of collected tracks makes the list indexer throw.
                _playableDirector.SetGenericBinding(bindableTrackAssets[key], findTemp[key]);
            }
        }

        /// <summary>
        /// Appends tracks to output in depth-first order, expanding GroupTrack children in place. A
        /// null list or a null sequence adds nothing.
        /// </summary>
        internal static void CollectBindableTracks(IEnumerable<TrackAsset> tracks, ref List<TrackAsset> output)
        {
            if (output == null || tracks == null)
                return;

            foreach (var t in tracks)
            {
                // Group tracks themselves are not added, so indices count only the tracks inside
                // them.
                if (t is GroupTrack)
                    CollectBindableTracks(t.GetChildTracks(), ref output);
                else
                    output.Add(t);
            }
        }
    }
}
