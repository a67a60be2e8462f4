// Stand-in for NodeCanvas.Framework.Internal.BBObjectParameter (NodeCanvas): a BBParameter whose value type is chosen at runtime.
using System;
using UnityEngine;

namespace NodeCanvas.Framework.Internal
{
    [Serializable]
    public class BBObjectParameter : BBParameter<object>
    {
        [NonSerialized] private Type _type;

        public BBObjectParameter() : this(typeof(object)) { }
        public BBObjectParameter(Type type) { _type = type; }
        public BBObjectParameter(Variable variable) : this(variable.varType) { varRef = variable; }

        public override Type varType => _type ?? typeof(object);
        public void SetType(Type type) => _type = type;
    }
}
