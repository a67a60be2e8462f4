// Stand-in for NodeCanvas.Framework.SignalDefinition (NodeCanvas): an asset that, when invoked, notifies its listeners.
using UnityEngine;

namespace NodeCanvas.Framework
{
    public class SignalDefinition : ScriptableObject
    {
        public delegate void InvokeArguments(Transform sender, Transform receiver, bool isGlobal, object[] args);

        public event InvokeArguments onInvoke;

        public void Invoke(Transform sender, Transform receiver, bool isGlobal, params object[] args)
        {
            onInvoke?.Invoke(sender, receiver, isGlobal, args);
        }
    }
}
