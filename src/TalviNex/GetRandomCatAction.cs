/*
 * Picks a random cat action for the agent from its data asset and writes the action, its animation
 * name and its play count to the blackboard.
 */
using ParadoxNotion.Design;

using TalviNex.Cat;

namespace TalviNex
{

    [Category("✫ TalviNex/Getter")]

    [Description("고양이의 랜덤한 액션을 가져옵니다.")]
    public class GetRandomCatAction : global::NodeCanvas.Framework.ActionTask<CatController>
    {
        public global::NodeCanvas.Framework.BBParameter<CatActionDataAsset.CatAction> SelectedCatAction;
        public global::NodeCanvas.Framework.BBParameter<string> SelectedCatAnimation;
        public global::NodeCanvas.Framework.BBParameter<int> AnimationPlayCount;

        protected override void OnExecute()
        {
            // The current action is passed in so the selection can take it into account; the
            // animation data comes back through the out parameter.
            CatActionDataAsset.CatAction selectedAction = agent.CatDataAsset.SelectRandomCatAction(agent.CurrentCatAction, out var animationData);
            SelectedCatAction.SetValue(selectedAction);

            SelectedCatAnimation.SetValue(animationData.AnimationName);
            AnimationPlayCount.SetValue(animationData.PlayCount);
            EndAction(true);
        }
    }
}
