// Stand-in for UnityEngine.Playables.PlayableGraph (Unity playables): the set of playables a director created, its resolver
// and its root playables.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    internal sealed class GraphData
    {
        public string name;
        public IExposedPropertyTable resolver;
        public DirectorUpdateMode timeUpdateMode = DirectorUpdateMode.GameTime;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public readonly List<PlayableNode> roots = new List<PlayableNode>();
        public bool valid = true, playing;
    }

    public struct PlayableGraph
    {
        internal readonly GraphData m_Data;
        PlayableGraph(GraphData data) { m_Data = data; }
        public static PlayableGraph Create() => Create((string)null);
        public static PlayableGraph Create(string name) => new PlayableGraph(new GraphData { name = name });
        internal static PlayableGraph Create(IExposedPropertyTable resolver) => new PlayableGraph(new GraphData { resolver = resolver });

        internal PlayableNode AddNode(IPlayableBehaviour behaviour)
        {
            var node = new PlayableNode { graph = this, behaviour = behaviour };
            m_Data.nodes.Add(node);
            return node;
        }
        internal void SetRoot(Playable root) { m_Data.roots.Clear(); m_Data.roots.Add(root.m_Node); }

        public bool IsValid() => m_Data != null && m_Data.valid;
        public bool IsPlaying() => m_Data != null && m_Data.playing;
        /// <summary>
        /// This is always false here, while Unity derives it from the graph's playables.
        /// </summary>
        public bool IsDone() => false;
        public string GetEditorName() => m_Data?.name ?? "";
        public IExposedPropertyTable GetResolver() => m_Data?.resolver;
        public void SetResolver(IExposedPropertyTable value) { if (m_Data != null) m_Data.resolver = value; }
        public DirectorUpdateMode GetTimeUpdateMode() => m_Data?.timeUpdateMode ?? DirectorUpdateMode.GameTime;
        public void SetTimeUpdateMode(DirectorUpdateMode value) { if (m_Data != null) m_Data.timeUpdateMode = value; }
        public int GetPlayableCount() => m_Data?.nodes.Count ?? 0;
        public int GetRootPlayableCount() => m_Data?.roots.Count ?? 0;
        public Playable GetRootPlayable(int index) => m_Data != null && index >= 0 && index < m_Data.roots.Count ? m_Data.roots[index].AsPlayable : Playable.Null;
        /// <summary>
        /// This counts root playables here, while Unity counts the graph's PlayableOutputs.
        /// </summary>
        public int GetOutputCount() => GetRootPlayableCount();
        /// <summary>
        /// Play and Stop only flip a flag; nothing here advances time while playing, which Unity's
        /// graph does.
        /// </summary>
        public void Play() { if (m_Data != null) m_Data.playing = true; }
        public void Stop() { if (m_Data != null) m_Data.playing = false; }
        /// <summary>
        /// This is empty here, while Unity evaluates the whole graph by deltaTime.
        /// </summary>
        public void Evaluate(float deltaTime = 0f) { }
        public void Destroy()
        {
            if (m_Data == null || !m_Data.valid) return;
            m_Data.valid = false;
            foreach (var n in m_Data.nodes) { n.valid = false; n.behaviour?.OnPlayableDestroy(n.AsPlayable); }
        }
        public void DestroyPlayable<U>(U playable) where U : struct, IPlayable => playable.Destroy();
    }
}
