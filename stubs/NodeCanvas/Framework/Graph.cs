// Stand-in for NodeCanvas.Framework.Graph (NodeCanvas): an asset of nodes with its own blackboard (parented to the runner's),
// started for an agent, updated each frame, stopped; events reach the agent's EventRouter. Clone gives each runner its own copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NodeCanvas.Framework.Internal;
using ParadoxNotion.Services;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class Graph : ScriptableObject, ITaskSystem
    {
        private static readonly List<Graph> runningGraphs = new List<Graph>();

        [SerializeField] private BlackboardSource _localBlackboard = new BlackboardSource();
        [SerializeField] private List<Node> _nodes = new List<Node>();
        [SerializeField] private Node _primeNode;
        [SerializeField] private bool _allowBlackboardOverrides = true;
        [NonSerialized] private Action<bool> _onFinish;

        public List<Node> allNodes => _nodes;
        public Node primeNode { get => _primeNode; set => _primeNode = value; }
        public IBlackboard blackboard => _localBlackboard;
        public BlackboardSource localBlackboard => _localBlackboard;
        public bool allowBlackboardOverrides { get => _allowBlackboardOverrides; set => _allowBlackboardOverrides = value; }
        public Component agent { get; private set; }
        public bool isRunning { get; private set; }
        public bool isPaused { get; private set; }
        public float elapsedTime { get; private set; }
        public float deltaTime { get; private set; }

        public T AddNode<T>() where T : Node, new()
        {
            var node = new T { graph = this };
            node.name ??= typeof(T).Name;
            _nodes.Add(node);
            if (_primeNode == null) _primeNode = node;
            return node;
        }

        public Connection ConnectNodes(Node source, Node target)
        {
            var c = CreateConnection();
            c.sourceNode = source;
            c.targetNode = target;
            source.outConnections.Add(c);
            return c;
        }

        protected virtual Connection CreateConnection() => new Connection();

        /// <summary>
        /// NodeCanvas's StartGraph also takes an update mode and can have the graph ticked
        /// automatically. This stub never ticks a started graph by itself: the graph advances only
        /// through UpdateGraph calls, such as the one in GraphOwner's Update.
        /// </summary>
        public void StartGraph(Component newAgent, IBlackboard parentBlackboard, Action<bool> callback = null)
        {
            if (isRunning)
            {
                if (isPaused)
                {
                    isPaused = false;
                    OnGraphUnpaused();
                }
                return;
            }
            agent = newAgent;
            _localBlackboard.parent = ReferenceEquals(parentBlackboard, _localBlackboard) ? null : parentBlackboard;
            _onFinish = callback;
            elapsedTime = 0;
            isRunning = true;
            isPaused = false;
            runningGraphs.Add(this);
            foreach (var node in _nodes)
            {
                node.graph = this;
                node.OnGraphStarted();
            }
            OnGraphStarted();
        }

        public void UpdateGraph(float delta)
        {
            if (!isRunning || isPaused) return;
            deltaTime = delta;
            elapsedTime += delta;
            OnGraphUpdate();
        }

        public void Stop(bool success = true)
        {
            if (!isRunning) return;
            runningGraphs.Remove(this);
            isRunning = false;
            isPaused = false;
            OnGraphStoped();
            foreach (var node in _nodes) node.OnGraphStoped();
            var callback = _onFinish;
            _onFinish = null;
            callback?.Invoke(success);
        }

        public void Pause()
        {
            if (!isRunning || isPaused) return;
            isPaused = true;
            OnGraphPaused();
        }

        public void SendEvent(string eventName, object value, object sender) => SendEvent<object>(eventName, value, sender);

        public void SendEvent<T>(string eventName, T value, object sender)
        {
            if (!isRunning || string.IsNullOrEmpty(eventName) || agent == null) return;
            var router = agent.GetComponent<EventRouter>();
            if (router != null) router.InvokeCustomEvent(eventName, value, sender);
        }

        public static void SendGlobalEvent(string eventName, object value, object sender)
        {
            var routers = new HashSet<EventRouter>();
            foreach (var g in runningGraphs.ToArray())
            {
                if (!g.isRunning || g.agent == null) continue;
                var router = g.agent.GetComponent<EventRouter>();
                if (router != null && routers.Add(router)) router.InvokeCustomEvent(eventName, value, sender);
            }
        }

        protected virtual void OnGraphStarted() { }
        protected virtual void OnGraphUpdate() { }
        protected virtual void OnGraphStoped() { }
        protected virtual void OnGraphPaused() { }
        protected virtual void OnGraphUnpaused() { }

        public static T Clone<T>(T graph) where T : Graph
        {
            var copy = (T)CreateInstance(graph.GetType());
            copy.name = graph.name;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [graph] = copy };
            for (var t = graph.GetType(); typeof(Graph).IsAssignableFrom(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsStatic) f.SetValue(copy, DeepCopy(f.GetValue(graph), map));
                }
            }
            copy._localBlackboard.parent = null;
            copy.isRunning = false;
            copy.isPaused = false;
            copy.agent = null;
            copy._onFinish = null;
            return copy;
        }

        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        private static object DeepCopy(object o, Dictionary<object, object> map)
        {
            if (o == null) return null;
            var t = o.GetType();
            if (map.TryGetValue(o, out var done)) return done;
            if (t.IsPrimitive || t.IsEnum || t.IsPointer || o is string || o is Type || o is MemberInfo || o is Delegate || o is UnityEngine.Object) return o;
            if (o is Array array)
            {
                var arrayCopy = (Array)array.Clone();
                map[o] = arrayCopy;
                if (array.Rank == 1 && !t.GetElementType().IsPrimitive)
                {
                    for (var i = 0; i < array.Length; i++) arrayCopy.SetValue(DeepCopy(array.GetValue(i), map), i);
                }
                return arrayCopy;
            }
            var copy = memberwiseClone.Invoke(o, null);
            map[o] = copy;
            for (var ft = t; ft != null && ft != typeof(object); ft = ft.BaseType)
            {
                foreach (var f in ft.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) f.SetValue(copy, DeepCopy(f.GetValue(o), map));
                }
            }
            return copy;
        }
    }
}
