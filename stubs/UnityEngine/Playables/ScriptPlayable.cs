// Stand-in for UnityEngine.Playables.ScriptPlayable<T> (Unity playables): a playable driven by a PlayableBehaviour copy.
namespace UnityEngine.Playables
{
    public struct ScriptPlayable<T> : IPlayable where T : class, IPlayableBehaviour, new()
    {
        static readonly System.Reflection.MethodInfo s_Copy = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        readonly PlayableNode m_Node;
        ScriptPlayable(PlayableNode node) { m_Node = node; }
        public static ScriptPlayable<T> Null => default;
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) => Create(graph, null, inputCount);
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            // Unity copies the template's fields into the playable's behaviour.
            T behaviour = template is System.ICloneable c ? (T)c.Clone() : template != null ? (T)s_Copy.Invoke(template, null) : new T();
            var node = graph.AddNode(behaviour);
            var p = new ScriptPlayable<T>(node);
            p.SetInputCount(inputCount);
            behaviour.OnPlayableCreate(node.AsPlayable);
            return p;
        }
        public T GetBehaviour() => m_Node?.behaviour as T;
        public Playable AsPlayable() => m_Node == null ? Playable.Null : m_Node.AsPlayable;
        public static implicit operator Playable(ScriptPlayable<T> playable) => playable.AsPlayable();
        /// <summary>
        /// There is no type check here, so casting from another playable type makes GetBehaviour
        /// return null, while Unity throws InvalidCastException.
        /// </summary>
        public static explicit operator ScriptPlayable<T>(Playable playable) => new ScriptPlayable<T>(playable.m_Node);
    }
}
