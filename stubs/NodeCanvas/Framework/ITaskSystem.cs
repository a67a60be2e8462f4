// Stand-in for NodeCanvas.Framework.ITaskSystem (NodeCanvas): what runs tasks (a graph): its agent, blackboard, clock and events.
using UnityEngine;

namespace NodeCanvas.Framework
{
    public interface ITaskSystem
    {
        Component agent { get; }
        IBlackboard blackboard { get; }
        float elapsedTime { get; }
        void SendEvent<T>(string name, T value, object sender);
    }
}
