// Stand-in for NodeCanvas.Framework.Task (NodeCanvas): base of actions and conditions; binds its BBParameters to the
// blackboard, resolves its agent component and runs OnInit once per agent.
using System;
using System.Collections;
using System.Reflection;
using ParadoxNotion.Design;
using ParadoxNotion.Services;
using UnityEngine;

namespace NodeCanvas.Framework
{
    /// <summary>
    /// Set rebinds BBParameter fields when the blackboard object changes, and reinitialises only
    /// for a new agent object. It takes the given component, or a component of agentType on the
    /// same GameObject, runs OnInit and caches the outcome, logging failures. So OnInit runs once
    /// per agent, and the router is found or added on the agent on first use.
    /// </summary>
    [Serializable]
    public abstract class Task
    {
        [NonSerialized] private ITaskSystem _ownerSystem;
        [NonSerialized] private IBlackboard _blackboard;
        [NonSerialized] private Component _agent;
        [NonSerialized] private Component _lastAgent;
        [NonSerialized] private bool _initDone;
        [NonSerialized] private bool _initOK;
        [NonSerialized] private EventRouter _router;

        public ITaskSystem ownerSystem { get => _ownerSystem; set => _ownerSystem = value; }
        public Component ownerSystemAgent => _ownerSystem?.agent;
        public IBlackboard ownerSystemBlackboard => _ownerSystem?.blackboard;
        public Component agent => _agent;
        public IBlackboard blackboard => _blackboard;
        public virtual Type agentType => null;
        public string name => GetType().GetCustomAttribute<NameAttribute>()?.name ?? GetType().Name;
        public string description => GetType().GetCustomAttribute<DescriptionAttribute>()?.description;
        public string summaryInfo => info;
        protected virtual string info => name;
        // Agents are never overridden by a blackboard variable here, so there is no parameter name.
        public string agentParameterName => null;
        protected string agentInfo => _agent != null ? _agent.name : "owner";

        protected EventRouter router
        {
            get
            {
                if (_router == null && _agent != null)
                {
                    _router = _agent.GetComponent<EventRouter>();
                    if (_router == null) _router = _agent.gameObject.AddComponent<EventRouter>();
                }
                return _router;
            }
        }

        protected float ownerElapsedTime => _ownerSystem != null ? _ownerSystem.elapsedTime : UnityEngine.Time.time;

        protected bool Set(Component newAgent, IBlackboard newBlackboard)
        {
            if (!ReferenceEquals(_blackboard, newBlackboard))
            {
                _blackboard = newBlackboard;
                BBParameter.SetBBFields(this, newBlackboard);
            }
            if (_initDone && ReferenceEquals(_lastAgent, newAgent)) return _initOK;
            _initDone = true;
            _lastAgent = newAgent;
            _router = null;
            _agent = newAgent == null || agentType == null || agentType.IsInstanceOfType(newAgent) ? newAgent : newAgent.GetComponent(agentType);
            if (agentType != null && _agent == null)
            {
                Debug.LogError($"[NodeCanvas] Task '{name}' found no agent of type {agentType.Name}.");
                return _initOK = false;
            }
            var error = OnInit();
            if (error != null)
            {
                Debug.LogError($"[NodeCanvas] Task '{name}': {error}");
                return _initOK = false;
            }
            return _initOK = true;
        }

        protected virtual string OnInit() => null;

        protected Coroutine StartCoroutine(IEnumerator routine) => MonoManager.current.StartCoroutine(routine);
        protected void StopCoroutine(Coroutine routine) => MonoManager.current.StopCoroutine(routine);

        protected void SendEvent(string eventName) => _ownerSystem?.SendEvent<object>(eventName, null, this);
        protected void SendEvent<T>(string eventName, T eventValue) => _ownerSystem?.SendEvent(eventName, eventValue, this);

        public override string ToString() => info;
    }
}
