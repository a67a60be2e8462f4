// Stand-in for NodeCanvas.Framework.Internal.BlackboardSource (NodeCanvas): a plain variable store, e.g. a graph's own blackboard.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework.Internal
{
    [Serializable]
    public class BlackboardSource : IBlackboard
    {
        [SerializeField] private Dictionary<string, Variable> _variables = new Dictionary<string, Variable>();

        public Dictionary<string, Variable> variables => _variables;
        public IBlackboard parent { get; set; }
    }
}
