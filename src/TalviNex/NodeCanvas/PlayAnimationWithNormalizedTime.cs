/*
 * Animation-play action that reuses the library's Mecanim play task but starts the state at a
 * chosen normalized time offset, from 0 to 1.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Animation")]
    [Name("Play Animation With Normalized Time", 0)]
    [Description("입력 받은 일반화 된 시간을 기준으로 애니메이션을 재생합니다.")]
    public class PlayAnimationWithNormalizedTime : MecanimPlayAnimation
    {
        [SliderField(0, 1)]
        public BBParameter<float> NormalizedTimeOffset = 0;

        protected override string info
        {
            get { return "Anim '" + stateName + "' as " + NormalizedTimeOffset.ShowMostUsefulBBParameterInfo() + "/1.0"; }
        }

        protected override void ExecuteAnimationPlayingLogic(AnimatorStateInfo current)
        {
            // CrossFade takes a normalized duration, so the seconds in transitTime are divided by
            // the current state's length. For example, 0.2 s over a 2 s state gives 0.1.
            agent.CrossFade(stateName.value, transitTime / current.length, layerIndex.value, NormalizedTimeOffset.value);
        }
    }
}
