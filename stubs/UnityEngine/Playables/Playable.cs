// Stand-in for UnityEngine.Playables.Playable (Unity playables), with IPlayable and PlayableExtensions: a node of a
// PlayableGraph keeping its time, duration, speed, play state, inputs and weights.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    internal sealed class PlayableNode
    {
        public PlayableGraph graph;
        public IPlayableBehaviour behaviour;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public double time, duration = double.MaxValue, speed = 1.0;
        public PlayState playState = PlayState.Playing;
        public bool valid = true, done;
        public object clip;
        public Playable AsPlayable => new Playable(this);
    }

    public interface IPlayable
    {
        Playable AsPlayable();
    }

    public struct Playable : IPlayable, System.IEquatable<Playable>
    {
        internal readonly PlayableNode m_Node;
        internal Playable(PlayableNode node) { m_Node = node; }
        public static Playable Null => default;
        public static Playable Create(PlayableGraph graph, int inputCount = 0)
        {
            var node = graph.AddNode(null);
            node.AsPlayable.SetInputCount(inputCount);
            return node.AsPlayable;
        }
        Playable IPlayable.AsPlayable() => this;
        public bool IsPlayableOfType<T>() where T : struct, IPlayable => m_Node != null && m_Node.behaviour != null && typeof(T).IsGenericType && typeof(T).GetGenericArguments()[0].IsInstanceOfType(m_Node.behaviour);
        public System.Type GetPlayableType() => m_Node?.behaviour?.GetType();
        public bool Equals(Playable other) => m_Node == other.m_Node;
        public override bool Equals(object obj) => obj is Playable p && Equals(p);
        public override int GetHashCode() => m_Node?.GetHashCode() ?? 0;
        public static bool operator ==(Playable a, Playable b) => a.m_Node == b.m_Node;
        public static bool operator !=(Playable a, Playable b) => a.m_Node != b.m_Node;
    }

    public static class PlayableExtensions
    {
        static PlayableNode N<U>(U p) where U : struct, IPlayable => p.AsPlayable().m_Node;
        public static bool IsNull<U>(this U playable) where U : struct, IPlayable => N(playable) == null;
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable => N(playable) != null && N(playable).valid;
        /// <summary>
        /// This only clears the valid flag. The node stays in its graph's list and
        /// OnPlayableDestroy is not called, whereas Unity calls it when a playable is destroyed.
        /// </summary>
        public static void Destroy<U>(this U playable) where U : struct, IPlayable { var n = N(playable); if (n != null) n.valid = false; }
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable => N(playable)?.graph ?? default;
        public static double GetTime<U>(this U playable) where U : struct, IPlayable => N(playable)?.time ?? 0;
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable { var n = N(playable); if (n != null) n.time = value; }
        public static double GetDuration<U>(this U playable) where U : struct, IPlayable => N(playable)?.duration ?? 0;
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable { var n = N(playable); if (n != null) n.duration = value; }
        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable => N(playable)?.speed ?? 0;
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable { var n = N(playable); if (n != null) n.speed = value; }
        public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable => N(playable)?.playState ?? PlayState.Paused;
        public static void Play<U>(this U playable) where U : struct, IPlayable { var n = N(playable); if (n != null) n.playState = PlayState.Playing; }
        public static void Pause<U>(this U playable) where U : struct, IPlayable { var n = N(playable); if (n != null) n.playState = PlayState.Paused; }
        public static bool IsDone<U>(this U playable) where U : struct, IPlayable => N(playable)?.done ?? false;
        public static void SetDone<U>(this U playable, bool value) where U : struct, IPlayable { var n = N(playable); if (n != null) n.done = value; }
        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable => N(playable)?.inputs.Count ?? 0;
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
            var n = N(playable); if (n == null) return;
            while (n.inputs.Count < value) { n.inputs.Add(null); n.weights.Add(0f); }
            while (n.inputs.Count > value) { n.inputs.RemoveAt(n.inputs.Count - 1); n.weights.RemoveAt(n.weights.Count - 1); }
        }
        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable
        {
            var n = N(playable);
            return n != null && inputPort >= 0 && inputPort < n.inputs.Count && n.inputs[inputPort] != null ? new Playable(n.inputs[inputPort]) : Playable.Null;
        }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            var n = N(playable);
            return n != null && inputIndex >= 0 && inputIndex < n.weights.Count ? n.weights[inputIndex] : 0f;
        }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            var n = N(playable);
            if (n != null && inputIndex >= 0 && inputIndex < n.weights.Count) n.weights[inputIndex] = weight;
        }
        /// <summary>
        /// sourceOutputIndex is ignored here, while Unity connects from that output port of the
        /// source.
        /// </summary>
        public static int AddInput<U, V>(this U playable, V sourcePlayable, int sourceOutputIndex, float weight = 0f) where U : struct, IPlayable where V : struct, IPlayable
        {
            var n = N(playable); n.inputs.Add(N(sourcePlayable)); n.weights.Add(weight); return n.inputs.Count - 1;
        }
        /// <summary>
        /// sourceOutputIndex is ignored here too, while Unity connects from that output port of the
        /// source.
        /// </summary>
        public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex, float weight = 0f) where U : struct, IPlayable where V : struct, IPlayable
        {
            var n = N(playable);
            if (inputIndex >= n.inputs.Count) playable.SetInputCount(inputIndex + 1);
            n.inputs[inputIndex] = N(sourcePlayable); n.weights[inputIndex] = weight;
        }
        public static void DisconnectInput<U>(this U playable, int inputPort) where U : struct, IPlayable { var n = N(playable); if (n != null && inputPort < n.inputs.Count) n.inputs[inputPort] = null; }
        /// <summary>
        /// This is always 1 here, while Unity reports the playable's own output count, which
        /// SetOutputCount can change.
        /// </summary>
        public static int GetOutputCount<U>(this U playable) where U : struct, IPlayable => 1;
    }
}
