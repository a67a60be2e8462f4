// Stand-in for NodeCanvas.Tasks.Actions.MecanimPlayAnimation (NodeCanvas): cross-fades the agent Animator to a state, then ends
// after the transition time, or when the state has played through when waitUntilFinish is set.
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace NodeCanvas.Tasks.Actions
{
    [Name("Play Animation")]
    [Category("Animator")]
    public class MecanimPlayAnimation : ActionTask<Animator>
    {
        public BBParameter<int> layerIndex;
        [RequiredField] public BBParameter<string> stateName;
        [SliderField(0, 1)] public float transitTime = 0.25f;
        public bool waitUntilFinish;
        private bool _played;

        protected override string info => "Anim '" + stateName + "'";

        protected override void OnExecute()
        {
            if (string.IsNullOrEmpty(stateName.value))
            {
                EndAction();
                return;
            }
            _played = false;
            ExecuteAnimationPlayingLogic(agent.GetCurrentAnimatorStateInfo(layerIndex.value));
        }

        protected virtual void ExecuteAnimationPlayingLogic(AnimatorStateInfo current)
        {
            agent.CrossFade(stateName.value, current.length > 0 ? transitTime / current.length : 0f, layerIndex.value);
        }

        protected override void OnUpdate()
        {
            if (!waitUntilFinish)
            {
                if (elapsedTime >= transitTime) EndAction();
                return;
            }
            var info = agent.GetCurrentAnimatorStateInfo(layerIndex.value);
            if (info.IsName(stateName.value))
            {
                _played = true;
                if (elapsedTime >= info.length / (agent.speed == 0 ? 1 : agent.speed)) EndAction();
            }
            else if (_played) EndAction();
        }
    }
}
