/*
 * Exposes AddNodeAtLast on the bound ParadeNode as a NodeCanvas action. It passes one ParadeNode
 * taken from the blackboard and ends at once: with success if the call returns, or with a logged
 * failure if it throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/ParadeNode")]
	[Name("[GEF] AddNodeAtLast($ParadeNode) (ParadeNode)", 0)]
	[Description("[자동 생성됨] ParadeNode의 메서드 AddNodeAtLast을(를) 호출합니다.\n(TalviNex.ParadeNode)")]
	public class GEF_TalviNex_ParadeNode_AddNodeAtLast_ParadeNode : ActionTask<TalviNex.ParadeNode>
	{
		[UnityEngine.TooltipAttribute("'ParadeNode' 타입의 인자입니다.")]
		[Name("(▼) node",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.ParadeNode> Arg_node;
		

		protected override string info {
			get { return agentInfo + " → AddNodeAtLast(" + Arg_node + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				var _node = Arg_node.value;
				// An exception here skips EndAction(true) and goes to the catch, which ends the
				// task as failed instead of letting the error escape OnExecute.
				agent.AddNodeAtLast(_node);
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : AddNodeAtLast($ParadeNode)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
