// Stand-in for ParadoxNotion IEventData/EventData/EventData<T> (NodeCanvas): the payload EventRouter hands to its listeners.
using UnityEngine;

namespace ParadoxNotion
{
    public interface IEventData
    {
        GameObject receiver { get; }
        object sender { get; }
        object valueBoxed { get; }
    }

    public struct EventData : IEventData
    {
        public GameObject receiver { get; }
        public object sender { get; }
        public object valueBoxed => null;
        public EventData(GameObject receiver, object sender) { this.receiver = receiver; this.sender = sender; }
    }

    public struct EventData<T> : IEventData
    {
        public T value { get; }
        public GameObject receiver { get; }
        public object sender { get; }
        public object valueBoxed => value;
        public EventData(T value, GameObject receiver, object sender) { this.value = value; this.receiver = receiver; this.sender = sender; }
    }
}
