// Stand-in for NodeCanvas.Framework.Internal.BBMappingParameter (NodeCanvas): maps a parent graph's variable (the bound name)
// to a sub-graph variable (by ID); canWrite pushes the value into the sub-graph on enter, canRead copies it back on exit.
using System;
using UnityEngine;

namespace NodeCanvas.Framework.Internal
{
    [Serializable]
    public class BBMappingParameter : BBObjectParameter
    {
        [SerializeField] private string _targetSubGraphVariableID;
        [SerializeField] private bool _canRead;
        [SerializeField] private bool _canWrite = true;

        public BBMappingParameter() { }
        public BBMappingParameter(Variable subVariable) : base(subVariable.varType) { _targetSubGraphVariableID = subVariable.ID; }

        public string targetSubGraphVariableID => _targetSubGraphVariableID;
        public bool canRead { get => _canRead; set => _canRead = value; }
        public bool canWrite { get => _canWrite; set => _canWrite = value; }
    }
}
