// Stand-in for NodeCanvas.Framework.GraphOwner and GraphOwner<T> (NodeCanvas): the component that takes its own instance of a
// graph, starts it on enable/start for itself as agent with its Blackboard, ticks it each Update and stops it on disable.
using System;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public abstract class GraphOwner : MonoBehaviour
    {
        public enum FirstActivation { OnEnable, OnStart, Async }
        public enum EnableAction { EnableBehaviour, DoNothing }
        public enum DisableAction { DisableBehaviour, PauseBehaviour, DoNothing }

        public FirstActivation firstActivation = FirstActivation.OnEnable;
        public EnableAction enableAction = EnableAction.EnableBehaviour;
        public DisableAction disableAction = DisableAction.DisableBehaviour;
        [SerializeField] private Blackboard _blackboard;
        [NonSerialized] private Graph _instance;
        [NonSerialized] private bool _startCalled;

        public abstract Graph graph { get; set; }
        public bool initialized { get; private set; }
        // Graphs here are assets or built in code and always run as this owner's own instance; none is bound to the owner.
        public bool graphIsBound => false;
        public bool isRunning => graph != null && graph.isRunning;
        public bool isPaused => graph != null && graph.isPaused;
        public float elapsedTime => graph != null ? graph.elapsedTime : 0f;

        public IBlackboard blackboard
        {
            get
            {
                if (_blackboard == null)
                {
                    _blackboard = GetComponent<Blackboard>();
                    if (_blackboard == null) _blackboard = gameObject.AddComponent<Blackboard>();
                }
                return _blackboard;
            }
        }

        public void Initialize()
        {
            var g = graph;
            if (g != null && !ReferenceEquals(g, _instance)) graph = _instance = Graph.Clone(g);
            initialized = true;
        }

        public void StartBehaviour() => StartBehaviour(null);

        public void StartBehaviour(Action<bool> callback)
        {
            Initialize();
            if (graph != null) graph.StartGraph(this, blackboard, callback);
        }

        public void StopBehaviour(bool success = true)
        {
            if (graph != null) graph.Stop(success);
        }

        public void PauseBehaviour()
        {
            if (graph != null) graph.Pause();
        }

        public void RestartBehaviour()
        {
            StopBehaviour();
            StartBehaviour();
        }

        public void UpdateBehaviour()
        {
            if (graph != null) graph.UpdateGraph(Time.deltaTime);
        }

        public void SendEvent(string eventName) => SendEvent<object>(eventName, null, null);

        public void SendEvent<T>(string eventName, T eventValue, object sender)
        {
            if (graph != null) graph.SendEvent(eventName, eventValue, sender);
        }

        protected void Awake() => Initialize();

        protected void OnEnable()
        {
            if ((firstActivation == FirstActivation.OnEnable || _startCalled) && enableAction == EnableAction.EnableBehaviour) StartBehaviour();
        }

        protected void Start()
        {
            _startCalled = true;
            // This stub handles Async exactly like OnStart, starting in Start with no asynchronous
            // loading. In NodeCanvas, Async initializes the graph asynchronously before starting
            // it.
            if (firstActivation != FirstActivation.OnEnable && enableAction == EnableAction.EnableBehaviour) StartBehaviour();
        }

        protected void Update()
        {
            if (graph != null && graph.isRunning) graph.UpdateGraph(Time.deltaTime);
        }

        protected void OnDisable()
        {
            if (disableAction == DisableAction.DisableBehaviour) StopBehaviour();
            else if (disableAction == DisableAction.PauseBehaviour) PauseBehaviour();
        }

        protected void OnDestroy() => StopBehaviour();
    }

    public abstract class GraphOwner<T> : GraphOwner where T : Graph
    {
        [SerializeField] private T _graph;

        public override Graph graph { get => _graph; set => _graph = (T)value; }
        public T behaviour { get => _graph; set => _graph = value; }
    }
}
