// Stand-in for ParadoxNotion.Services.EventRouter (NodeCanvas): forwards its GameObject's Unity messages and the graphs' custom events to subscribed tasks.
using System;
using UnityEngine;

namespace ParadoxNotion.Services
{
    public class EventRouter : MonoBehaviour
    {
        public delegate void EventDelegate<T>(T msg);

        /// <summary>
        /// Only the 2D trigger messages and OnDestroy are forwarded in this stub, while the
        /// NodeCanvas EventRouter also forwards other Unity messages, such as 3D triggers and
        /// collisions.
        /// </summary>
        public event EventDelegate<EventData<Collider2D>> onTriggerEnter2D;
        public event EventDelegate<EventData<Collider2D>> onTriggerStay2D;
        public event EventDelegate<EventData<Collider2D>> onTriggerExit2D;
        public event EventDelegate<EventData> onDestroy;
        public event Action<string, IEventData> onCustomEvent;

        public void InvokeCustomEvent<T>(string eventName, T value, object sender)
        {
            onCustomEvent?.Invoke(eventName, new EventData<T>(value, gameObject, sender));
        }

        protected void OnTriggerEnter2D(Collider2D other) => onTriggerEnter2D?.Invoke(new EventData<Collider2D>(other, gameObject, this));
        protected void OnTriggerStay2D(Collider2D other) => onTriggerStay2D?.Invoke(new EventData<Collider2D>(other, gameObject, this));
        protected void OnTriggerExit2D(Collider2D other) => onTriggerExit2D?.Invoke(new EventData<Collider2D>(other, gameObject, this));
        protected void OnDestroy() => onDestroy?.Invoke(new EventData(gameObject, this));
    }
}
