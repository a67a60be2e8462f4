// Stand-in for NodeCanvas.Framework.Node (NodeCanvas): a graph node with a name, tag, status and outgoing connections.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    /// <summary>
    /// A graph node whose OnGraphStarted binds its BBParameter fields to the owning graph's
    /// blackboard.
    /// </summary>
    [Serializable]
    public abstract class Node
    {
        [SerializeField] private string _name;
        [SerializeField] private string _tag;
        [NonSerialized] private Graph _graph;
        public List<Connection> outConnections = new List<Connection>();

        public string name { get => _name; set => _name = value; }
        public string tag { get => _tag; set => _tag = value; }
        public Graph graph { get => _graph; internal set => _graph = value; }
        public Status status { get; protected set; } = Status.Resting;
        public Component graphAgent => _graph != null ? _graph.agent : null;
        public IBlackboard graphBlackboard => _graph != null ? _graph.blackboard : null;

        public virtual void OnGraphStarted() => BBParameter.SetBBFields(this, graphBlackboard);
        public virtual void OnGraphStoped() { }

        public override string ToString() => _name ?? GetType().Name;
    }
}
