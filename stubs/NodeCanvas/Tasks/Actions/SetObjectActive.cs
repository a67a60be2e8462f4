// Stand-in for NodeCanvas.Tasks.Actions.SetObjectActive (NodeCanvas): enables, disables or toggles the agent's GameObject.
using NodeCanvas.Framework;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    public class SetObjectActive : ActionTask<Transform>
    {
        public enum SetActiveMode { Disable = 0, Enable = 1, Toggle = 2 }

        public BBParameter<SetActiveMode> setTo = SetActiveMode.Toggle;

        protected override string info => "Set Active " + setTo;

        protected override void OnExecute()
        {
            var active = setTo.value == SetActiveMode.Toggle ? !agent.gameObject.activeSelf : setTo.value == SetActiveMode.Enable;
            agent.gameObject.SetActive(active);
            EndAction();
        }
    }
}
