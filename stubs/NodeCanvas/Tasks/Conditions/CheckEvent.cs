// Stand-in for NodeCanvas.Tasks.Conditions.CheckEvent (NodeCanvas): true once when the graph receives the named event
// (GraphOwner.SendEvent, a task's SendEvent, Graph.SendGlobalEvent); used on FSM transitions.
using System;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace NodeCanvas.Tasks.Conditions
{
    [Category("✫ Utility")]
    public class CheckEvent : ConditionTask
    {
        [RequiredField] public BBParameter<string> eventName;

        public CheckEvent() { }
        public CheckEvent(string eventName) { this.eventName = eventName; }

        protected override string info => "[" + eventName + "]";

        protected override void OnEnable() => router.onCustomEvent += OnCustomEvent;
        protected override void OnDisable() => router.onCustomEvent -= OnCustomEvent;
        protected override bool OnCheck() => false;

        private void OnCustomEvent(string name, IEventData msg)
        {
            if (string.Equals(name, eventName.value, StringComparison.OrdinalIgnoreCase)) YieldReturn(true);
        }
    }
}
