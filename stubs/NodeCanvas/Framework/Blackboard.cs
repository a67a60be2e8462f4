// Stand-in for NodeCanvas.Framework.Blackboard (NodeCanvas): the component holding a GameObject's blackboard variables.
using System.Collections.Generic;
using NodeCanvas.Framework.Internal;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public class Blackboard : MonoBehaviour, IBlackboard
    {
        [SerializeField] private BlackboardSource _blackboard = new BlackboardSource();
        [SerializeField] private Blackboard _parentBlackboard;

        public Dictionary<string, Variable> variables => _blackboard.variables;
        public IBlackboard parent => _parentBlackboard;
    }
}
