// Stand-in for NodeCanvas.StateMachines.NestedFSMState (NodeCanvas): a state running its own instance of a sub-FSM (which may
// come from a blackboard variable), writing mapped variables into it on enter and reading them back on exit.
using System;
using System.Collections.Generic;
using NodeCanvas.Framework;
using NodeCanvas.Framework.Internal;
using UnityEngine;

namespace NodeCanvas.StateMachines
{
    [Serializable]
    public class NestedFSMState : FSMState, IGraphAssignable
    {
        [SerializeField] private BBParameter<FSM> _subFSM = new BBParameter<FSM>();
        [SerializeField] private List<BBMappingParameter> _variablesMap;
        [NonSerialized] private Dictionary<FSM, FSM> _instances;
        [NonSerialized] private FSM _current;

        public BBParameter<FSM> subGraphParameter => _subFSM;
        public FSM subGraph { get => _subFSM.value; set => _subFSM.value = value; }
        Graph IGraphAssignable.subGraph { get => subGraph; set => subGraph = (FSM)value; }
        public Graph currentInstance => _current;
        public List<BBMappingParameter> variablesMap { get => _variablesMap; set => _variablesMap = value; }

        protected override void OnEnter()
        {
            var asset = subGraph;
            if (asset == null)
            {
                Finish(false);
                return;
            }
            _instances ??= new Dictionary<FSM, FSM>();
            if (!_instances.TryGetValue(asset, out _current)) _instances[asset] = _current = Graph.Clone(asset);
            if (_variablesMap != null)
            {
                foreach (var p in _variablesMap)
                {
                    if (p.isNone || !p.canWrite) continue;
                    var v = _current.blackboard.GetVariableByID(p.targetSubGraphVariableID);
                    if (v != null) v.value = p.value;
                }
            }
            var instance = _current;
            _current.StartGraph(graph.agent, graph.blackboard, ok => { if (_current == instance && status == Status.Running) Finish(ok); });
        }

        protected override void OnUpdate()
        {
            if (_current != null) _current.UpdateGraph(graph.deltaTime);
        }

        protected override void OnExit()
        {
            if (_current == null) return;
            if (_variablesMap != null)
            {
                foreach (var p in _variablesMap)
                {
                    if (p.isNone || !p.canRead) continue;
                    var v = _current.blackboard.GetVariableByID(p.targetSubGraphVariableID);
                    if (v != null) p.value = v.value;
                }
            }
            _current.Stop();
        }

        protected override void OnPause()
        {
            if (_current != null) _current.Pause();
        }
    }
}
