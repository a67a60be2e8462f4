// Stand-in for UnityEngine.Timeline.TimelineAsset (Unity Timeline): the tracks of a timeline; its playable schedules
// each clip (play, local time, pause) from the director's time.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [System.Serializable]
    public class TimelineAsset : PlayableAsset
    {
        public enum DurationMode { BasedOnClips = 0, FixedLength = 1 }
        readonly List<TrackAsset> _tracks = new List<TrackAsset>();
        public DurationMode durationMode { get; set; }
        public double fixedDuration { get; set; }
        public override double duration
        {
            get
            {
                if (durationMode == DurationMode.FixedLength) return fixedDuration;
                double e = 0; foreach (var t in GetOutputTracks()) e = System.Math.Max(e, t.end); return e;
            }
        }
        public int rootTrackCount => _tracks.Count;
        public int outputTrackCount { get { int n = 0; foreach (var _ in GetOutputTracks()) n++; return n; } }
        public IEnumerable<TrackAsset> GetRootTracks() => _tracks;
        public TrackAsset GetRootTrack(int index) => _tracks[index];
        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            var list = new List<TrackAsset>();
            void Walk(IEnumerable<TrackAsset> tracks) { foreach (var t in tracks) { if (!(t is GroupTrack)) list.Add(t); Walk(t.GetChildTracks()); } }
            Walk(_tracks);
            return list;
        }
        public TrackAsset GetOutputTrack(int index) { int i = 0; foreach (var t in GetOutputTracks()) if (i++ == index) return t; return null; }

        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new() => (T)CreateTrack(typeof(T), parent, name);
        public T CreateTrack<T>(string name) where T : TrackAsset, new() => CreateTrack<T>(null, name);
        public T CreateTrack<T>() where T : TrackAsset, new() => CreateTrack<T>(null, null);
        public TrackAsset CreateTrack(System.Type type, TrackAsset parent, string name)
        {
            var track = (TrackAsset)ScriptableObject.CreateInstance(type);
            track.name = name ?? type.Name;
            track.parent = parent != null ? (PlayableAsset)parent : this;
            if (parent != null) parent.children.Add(track); else _tracks.Add(track);
            return track;
        }
        public bool DeleteTrack(TrackAsset track) => _tracks.Remove(track) || (track.parent is TrackAsset p && p.children.Remove(track));

        public override Playable CreatePlayable(PlayableGraph graph, GameObject go)
        {
            var root = ScriptPlayable<TimelinePlayable>.Create(graph);
            foreach (var track in GetOutputTracks())
            {
                if (track.mutedInHierarchy) continue;
                root.AddInput(track.CreateTrackPlayable(graph, go), 0, 1f);
            }
            return root;
        }

        internal sealed class TimelinePlayable : PlayableBehaviour
        {
            public override void PrepareFrame(Playable playable, FrameData info)
            {
                double t = playable.GetTime();
                for (int m = 0; m < playable.GetInputCount(); m++)
                {
                    var mixer = playable.GetInput(m);
                    mixer.SetTime(t);
                    for (int i = 0; i < mixer.GetInputCount(); i++)
                    {
                        var p = mixer.GetInput(i);
                        if (!(p.m_Node?.clip is TimelineClip clip)) continue;
                        bool active = info.effectivePlayState == PlayState.Playing ? t >= clip.start && t < clip.end : t >= clip.start && t <= clip.end;
                        // Weights are only 0 or 1 in this stub; Unity's timeline also ramps clip
                        // weights over ease and blend durations.
                        mixer.SetInputWeight(i, active ? 1f : 0f);
                        if (active)
                        {
                            p.SetTime(clip.ToLocalTime(t));
                            if (p.GetPlayState() != PlayState.Playing)
                            {
                                p.Play();
                                p.m_Node.behaviour?.OnBehaviourPlay(p, info);
                            }
                        }
                        else if (p.GetPlayState() == PlayState.Playing)
                        {
                            p.SetTime(clip.ToLocalTime(System.Math.Min(System.Math.Max(t, clip.start), clip.end)));
                            p.Pause();
                            var pi = info; pi.effectivePlayState = PlayState.Paused;
                            p.m_Node.behaviour?.OnBehaviourPause(p, pi);
                        }
                    }
                }
            }
        }
    }
}
