// Stand-in for UnityEngine.Timeline.TrackAsset (Unity Timeline), with GroupTrack: a track's clips and child tracks, and
// the mixer it creates in a graph.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [System.Serializable]
    public abstract class TrackAsset : PlayableAsset
    {
        readonly List<TimelineClip> _clips = new List<TimelineClip>();
        readonly List<TrackAsset> _children = new List<TrackAsset>();
        public bool muted { get; set; }
        public bool mutedInHierarchy => muted || (parent is TrackAsset t && t.mutedInHierarchy);
        public bool locked { get; set; }
        public PlayableAsset parent { get; internal set; }
        public TimelineAsset timelineAsset { get { PlayableAsset p = this; while (p is TrackAsset t) p = t.parent; return p as TimelineAsset; } }
        public bool hasClips => _clips.Count > 0;
        public bool isEmpty => _clips.Count == 0;
        public bool isSubTrack => parent is TrackAsset;
        public double start { get { double s = double.MaxValue; foreach (var c in _clips) s = System.Math.Min(s, c.start); return _clips.Count > 0 ? s : 0; } }
        public double end { get { double e = 0; foreach (var c in _clips) e = System.Math.Max(e, c.end); return e; } }
        public override double duration => end - start;
        public IEnumerable<TimelineClip> GetClips() => _clips;
        public IEnumerable<TrackAsset> GetChildTracks() => _children;
        internal List<TrackAsset> children => _children;

        public TimelineClip CreateDefaultClip()
        {
            foreach (TrackClipTypeAttribute a in GetType().GetCustomAttributes(typeof(TrackClipTypeAttribute), true))
                return CreateClip(a.inspectedType);
            return CreateClip(null);
        }
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset => CreateClip(typeof(T));
        TimelineClip CreateClip(System.Type type)
        {
            var clip = new TimelineClip { parentTrack = this, start = end };
            if (type != null)
            {
                clip.asset = ScriptableObject.CreateInstance(type);
                clip.displayName = type.Name;
                if (clip.asset is IPlayableAsset pa && !double.IsInfinity(pa.duration) && pa.duration > 0) clip.duration = pa.duration;
            }
            _clips.Add(clip);
            return clip;
        }
        public bool DeleteClip(TimelineClip clip) => _clips.Remove(clip);

        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) => Playable.Create(graph, inputCount);
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;

        internal Playable CreateTrackPlayable(PlayableGraph graph, GameObject go)
        {
            var mixer = CreateTrackMixer(graph, go, _clips.Count);
            if (!mixer.IsValid()) mixer = Playable.Create(graph, _clips.Count);
            if (mixer.GetInputCount() < _clips.Count) mixer.SetInputCount(_clips.Count);
            mixer.m_Node.clip = this;
            for (int i = 0; i < _clips.Count; i++)
            {
                var clip = _clips[i];
                var p = clip.asset is IPlayableAsset pa ? pa.CreatePlayable(graph, go) : Playable.Null;
                if (!p.IsValid()) p = Playable.Create(graph);
                p.m_Node.clip = clip;
                p.m_Node.playState = PlayState.Paused;
                p.SetDuration(clip.clipIn + clip.duration * clip.timeScale);
                mixer.ConnectInput(i, p, 0, 0f);
            }
            return mixer;
        }
    }

    [System.Serializable]
    public class GroupTrack : TrackAsset { }
}
