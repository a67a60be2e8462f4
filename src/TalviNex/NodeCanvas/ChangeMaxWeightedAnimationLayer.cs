/*
 * Action that moves animation playback from the heaviest-weighted layer to a target layer. The old
 * layer's weight drops to 0 and the target's rises to 1. Optionally, the target continues the same
 * state at the same normalized time.
 */
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
	[Category("✫ TalviNex/Animation")]
	[Description("Index를 바꾸고, 이전의 인덱스의 weight은 0으로, 신규는 1로 합니다. 그리고, 이전 인덱스에서 재생하던 애니메이션을 그대로 재생합니다")]
	public class ChangeMaxWeightedAnimationLayer : ActionTask<Animator>
	{

		[RequiredField]
		public BBParameter<int> TargetIndex; 
		public BBParameter<int> ReturnIndexAs;
		public BBParameter<bool> MaintainPreviousStateInfo = false;
		public BBParameter<string> MovePreviousStateTo;
		
		protected override string info
		{
			get
			{
				return $"재생하는 애니메이터 인덱스를 {TargetIndex}로 변경하고, Weight을 1로 설정합니다.";
			}
		}

		protected override void OnExecute()
		{
			int previousIndex = CheckMaxWeightLayerIndex.GetMaxWeightLayerIndex(agent);
			// The state info is captured before any Play call, so a later copy uses the state that
			// was playing when the action started.
			AnimatorStateInfo previousStateInfo = agent.GetCurrentAnimatorStateInfo(previousIndex);

			if (MovePreviousStateTo != null && !string.IsNullOrEmpty(MovePreviousStateTo.value))
			{
				agent.Play(MovePreviousStateTo.value, previousIndex);
			}
			
			// The old layer is zeroed before the target is raised, so when both indices are equal
			// the layer still ends at weight 1.
			agent.SetLayerWeight(previousIndex, 0);

			if (MaintainPreviousStateInfo.value)
			{
				// The target layer plays the old state by its short name hash, starting at its old
				// normalized time. For example, 0.4 resumes 40% through.
				agent.Play(previousStateInfo.shortNameHash, TargetIndex.value, previousStateInfo.normalizedTime);	
			}
			
			agent.SetLayerWeight(TargetIndex.value, 1);
			ReturnIndexAs.value = TargetIndex.value;
			
			EndAction(true);
		}
	}
}
