/*
 * Fires InvokeRepeatedlyHittingFailureEvent on the bound RepeatedlyHittable from a NodeCanvas
 * graph. It takes no inputs and returns nothing. The action succeeds once the call returns and
 * fails, after logging, if it throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/RepeatedlyHittable")]
	[Name("[GEF] InvokeRepeatedlyHittingFailureEvent() (RepeatedlyHittable)", 0)]
	[Description("[자동 생성됨] RepeatedlyHittable의 메서드 InvokeRepeatedlyHittingFailureEvent을(를) 호출합니다.\n(TalviNex.RepeatedlyHittable)")]
	public class GEF_TalviNex_RepeatedlyHittable_InvokeRepeatedlyHittingFailureEvent : ActionTask<TalviNex.RepeatedlyHittable>
	{
		protected override string info {
			get { return agentInfo + " → InvokeRepeatedlyHittingFailureEvent()"; }
		}

		protected override void OnExecute()
		{
			try
			{
				agent.InvokeRepeatedlyHittingFailureEvent();
				// The action never waits across frames; it ends in the same OnExecute in both
				// branches.
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : InvokeRepeatedlyHittingFailureEvent()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
