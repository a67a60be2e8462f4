/*
 * Lets a NodeCanvas graph call FSM_InvokeMoveDownFinished on the bound
 * RainbowForestPuzzlePropFSMBridge. It passes a WeightObjectBase taken from the blackboard. The
 * action succeeds if the call returns and fails, with a logged error, if it throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/Puzzles/RainbowForest/RainbowForestPuzzlePropFSMBridge")]
	[Name("[GEF] FSM_InvokeMoveDownFinished($WeightObjectBase) (RainbowForestPuzzlePropFSMBridge)", 0)]
	[Description("[자동 생성됨] RainbowForestPuzzlePropFSMBridge의 메서드 FSM_InvokeMoveDownFinished을(를) 호출합니다.\n(TalviNex.Puzzles.RainbowForest.RainbowForestPuzzlePropFSMBridge)")]
	public class GEF_TalviNex_Puzzles_RainbowForest_RainbowForestPuzzlePropFSMBridge_FSM_InvokeMoveDownFinished_WeightObjectBase : ActionTask<TalviNex.Puzzles.RainbowForest.RainbowForestPuzzlePropFSMBridge>
	{
		[UnityEngine.TooltipAttribute("'WeightObjectBase' 타입의 인자입니다.")]
		[Name("(▼) target",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.Puzzles.RainbowForest.WeightObjectBase> Arg_target;
		

		protected override string info {
			get { return agentInfo + " → FSM_InvokeMoveDownFinished(" + Arg_target + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// The target is passed exactly as read; this node does no null or type check on
				// it.
				var _target = Arg_target.value;
				agent.FSM_InvokeMoveDownFinished(_target);
				// Success here only means the call returned without throwing; nothing the bridge
				// did is inspected.
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : FSM_InvokeMoveDownFinished($WeightObjectBase)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
