// Stand-in for UnityEngine.Playables.PlayableDirector (Unity playables), with DirectorWrapMode: plays its asset; time
// advances with the frame clock while playing, the graph's clips are scheduled and processed, and the played, paused and
// stopped events fire. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        readonly Dictionary<Object, Object> _bindings = new Dictionary<Object, Object>();
        readonly Dictionary<PropertyName, Object> _references = new Dictionary<PropertyName, Object>();
        [NonSerialized] PlayableGraph _graph;
        double _time;
        double? _duration;
        PlayState _state = PlayState.Paused;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }
        public PlayableGraph playableGraph => _graph;
        public PlayState state => _state;
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double initialTime { get; set; }
        /// <summary>
        /// The setter exists only in this stub; in Unity, duration is read-only.
        /// </summary>
        public double duration
        {
            get
            {
                if (_duration.HasValue) return _duration.Value;
                double d = playableAsset != null ? playableAsset.duration : 0;
                return double.IsInfinity(d) ? 0 : d;
            }
            set => _duration = value;
        }
        Playable Root => _graph.IsValid() ? _graph.GetRootPlayable(0) : Playable.Null;
        public double time
        {
            get => Root.IsValid() ? Root.GetTime() : _time;
            set { _time = value; if (Root.IsValid()) Root.SetTime(value); }
        }

        public void SetGenericBinding(Object key, Object value) { if (key != null) _bindings[key] = value; }
        public Object GetGenericBinding(Object key) => key != null && _bindings.TryGetValue(key, out var v) ? v : null;
        public void ClearGenericBinding(Object key) { if (key != null) _bindings.Remove(key); }
        public void SetReferenceValue(PropertyName id, Object value) => _references[id] = value;
        public Object GetReferenceValue(PropertyName id, out bool idValid) { idValid = _references.TryGetValue(id, out var v); return v; }
        public void ClearReferenceValue(PropertyName id) => _references.Remove(id);

        public void RebuildGraph()
        {
            double t = time;
            DestroyGraph();
            _graph = PlayableGraph.Create(this);
            _graph.SetTimeUpdateMode(timeUpdateMode);
            var root = playableAsset != null ? playableAsset.CreatePlayable(_graph, gameObject) : Playable.Create(_graph);
            if (!root.IsValid()) root = Playable.Create(_graph);
            _graph.SetRoot(root);
            root.SetDuration(duration);
            root.SetTime(t);
            foreach (var n in _graph.m_Data.nodes) n.behaviour?.OnGraphStart(n.AsPlayable);
        }

        public void Play()
        {
            if (!_graph.IsValid()) RebuildGraph();
            _graph.Play();
            _state = PlayState.Playing;
            played?.Invoke(this);
        }
        public void Play(PlayableAsset asset) { playableAsset = asset; DestroyGraph(); Play(); }
        public void Play(PlayableAsset asset, DirectorWrapMode mode) { extrapolationMode = mode; Play(asset); }
        public void Pause()
        {
            if (_state != PlayState.Playing) return;
            _state = PlayState.Paused;
            _graph.Stop();
            paused?.Invoke(this);
        }
        public void Resume() { if (!_graph.IsValid()) { Play(); return; } _state = PlayState.Playing; _graph.Play(); }
        public void Stop()
        {
            bool wasActive = _graph.IsValid() || _state == PlayState.Playing;
            _state = PlayState.Paused;
            DestroyGraph();
            _time = initialTime;
            if (wasActive) stopped?.Invoke(this);
        }
        public void Evaluate()
        {
            if (!_graph.IsValid()) RebuildGraph();
            Process(0f);
        }
        /// <summary>
        /// This evaluates at once here, while Unity defers the evaluation to later in the frame.
        /// </summary>
        public void DeferredEvaluate() => Evaluate();

        void DestroyGraph()
        {
            if (!_graph.IsValid()) return;
            _time = Root.GetTime();
            var info = new FrameData { effectivePlayState = PlayState.Paused };
            foreach (var n in _graph.m_Data.nodes)
                if (n.clip is Timeline.TimelineClip && n.playState == PlayState.Playing) { n.playState = PlayState.Paused; n.behaviour?.OnBehaviourPause(n.AsPlayable, info); }
            foreach (var n in _graph.m_Data.nodes) n.behaviour?.OnGraphStop(n.AsPlayable);
            _graph.Destroy();
            _graph = default;
        }

        static readonly List<PlayableDirector> s_All = new List<PlayableDirector>();
        /// <summary>
        /// Time advances only when PlayerLoopRunner.AfterUpdate fires, once per call for every live
        /// director. playOnAwake is honoured on the first tick where the director is active and
        /// enabled, not in Awake as in Unity.
        /// </summary>
        static PlayableDirector() { PlayerLoopRunner.AfterUpdate += () => { s_All.RemoveAll(d => d == null); foreach (var d in s_All.ToArray()) d.Tick(); }; }
        public PlayableDirector() { s_All.Add(this); }
        bool _awoken;

        void Tick()
        {
            if (!_awoken && isActiveAndEnabled) { _awoken = true; if (playOnAwake && playableAsset != null && _state != PlayState.Playing && !_graph.IsValid()) Play(); }
            if (_state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual || !isActiveAndEnabled) return;
            if (!_graph.IsValid()) RebuildGraph();
            // DSPClock falls through to Time.deltaTime here, while Unity drives that mode from the
            // audio DSP clock.
            float dt = (timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime) * (float)Root.GetSpeed();
            double t = time + dt, d = duration;
            if (t >= d)
            {
                if (extrapolationMode == DirectorWrapMode.Loop && d > 0) t %= d;
                else t = d;
            }
            time = t;
            Process(dt);
            if (t >= d && extrapolationMode == DirectorWrapMode.None) Stop();
        }

        void Process(float dt)
        {
            if (!_graph.IsValid()) return;
            // effectiveSpeed and effectiveParentSpeed are always 1 here, even when the root speed
            // scales dt, while Unity reports the real speeds.
            var info = new FrameData { deltaTime = dt, weight = 1f, effectiveWeight = 1f, effectiveSpeed = 1, effectiveParentSpeed = 1, effectivePlayState = _state, evaluationType = _state == PlayState.Playing ? FrameData.EvaluationType.Playback : FrameData.EvaluationType.Evaluate, frameId = (ulong)Time.frameCount };
            Process(Root.m_Node, info, null);
        }

        void Process(PlayableNode n, FrameData info, object playerData)
        {
            if (n == null || !n.valid || n.playState != PlayState.Playing) return;
            if (n.clip is Timeline.TrackAsset track) playerData = GetGenericBinding(track);
            var p = n.AsPlayable;
            n.behaviour?.PrepareFrame(p, info);
            for (int i = 0; i < n.inputs.Count; i++)
            {
                if (n.inputs[i] == null) continue;
                var child = info; child.weight = n.weights[i]; child.effectiveWeight = info.effectiveWeight * n.weights[i];
                Process(n.inputs[i], child, playerData);
            }
            n.behaviour?.ProcessFrame(p, info, playerData);
        }
    }
}
