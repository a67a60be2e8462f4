/*
 * Lets a NodeCanvas graph call InvokeRepeatedlyHittingStartEvent on the bound RepeatedlyHittable.
 * It takes no inputs. The action ends in one execution: with success on return, or with failure
 * after the exception is logged.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/RepeatedlyHittable")]
	[Name("[GEF] InvokeRepeatedlyHittingStartEvent() (RepeatedlyHittable)", 0)]
	[Description("[자동 생성됨] RepeatedlyHittable의 메서드 InvokeRepeatedlyHittingStartEvent을(를) 호출합니다.\n(TalviNex.RepeatedlyHittable)")]
	public class GEF_TalviNex_RepeatedlyHittable_InvokeRepeatedlyHittingStartEvent : ActionTask<TalviNex.RepeatedlyHittable>
	{
		protected override string info {
			get { return agentInfo + " → InvokeRepeatedlyHittingStartEvent()"; }
		}

		protected override void OnExecute()
		{
			try
			{
				agent.InvokeRepeatedlyHittingStartEvent();
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : InvokeRepeatedlyHittingStartEvent()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				// The failure result lets the graph react to an exception instead of it escaping
				// OnExecute.
				EndAction(false);
			}
		}
	}

}
