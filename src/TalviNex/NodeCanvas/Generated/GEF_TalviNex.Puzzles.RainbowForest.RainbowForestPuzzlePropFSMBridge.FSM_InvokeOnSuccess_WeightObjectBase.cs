/*
 * Forwards a WeightObjectBase from the blackboard to FSM_InvokeOnSuccess on the bound
 * RainbowForestPuzzlePropFSMBridge as a NodeCanvas action. It ends in the same execution. An
 * exception is logged with the agent's name and ends the task as failed rather than propagating.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/Puzzles/RainbowForest/RainbowForestPuzzlePropFSMBridge")]
	[Name("[GEF] FSM_InvokeOnSuccess($WeightObjectBase) (RainbowForestPuzzlePropFSMBridge)", 0)]
	[Description("[자동 생성됨] RainbowForestPuzzlePropFSMBridge의 메서드 FSM_InvokeOnSuccess을(를) 호출합니다.\n(TalviNex.Puzzles.RainbowForest.RainbowForestPuzzlePropFSMBridge)")]
	public class GEF_TalviNex_Puzzles_RainbowForest_RainbowForestPuzzlePropFSMBridge_FSM_InvokeOnSuccess_WeightObjectBase : ActionTask<TalviNex.Puzzles.RainbowForest.RainbowForestPuzzlePropFSMBridge>
	{
		[UnityEngine.TooltipAttribute("'WeightObjectBase' 타입의 인자입니다.")]
		[Name("(▼) target",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.Puzzles.RainbowForest.WeightObjectBase> Arg_target;
		

		protected override string info {
			get { return agentInfo + " → FSM_InvokeOnSuccess(" + Arg_target + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// Reading the value inside the try means a failing blackboard lookup also ends in
				// the failure branch.
				var _target = Arg_target.value;
				agent.FSM_InvokeOnSuccess(_target);
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : FSM_InvokeOnSuccess($WeightObjectBase)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
