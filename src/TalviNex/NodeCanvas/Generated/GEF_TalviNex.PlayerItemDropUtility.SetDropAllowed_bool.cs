/*
 * Runs the static PlayerItemDropUtility.SetDropAllowed as a NodeCanvas action that needs no agent,
 * since the class derives from plain ActionTask. It reads one bool from the blackboard and applies
 * it. It ends with success, or with failure after logging the exception message and stack trace.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/PlayerItemDropUtility")]
	[Name("[GEF] SetDropAllowed($bool) (PlayerItemDropUtility)", 0)]
	[Description("[자동 생성됨] PlayerItemDropUtility의 메서드 SetDropAllowed을(를) 호출합니다.\n(TalviNex.PlayerItemDropUtility)")]
	public class GEF_TalviNex_PlayerItemDropUtility_SetDropAllowed_bool : ActionTask
	{
		[UnityEngine.TooltipAttribute("'bool' 타입의 인자입니다.")]
		[Name("(▼) isDropAllowed",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<System.Boolean> Arg_isDropAllowed;
		

		protected override string info {
			// There is no agent, so the summary shows only the static call and its argument, for
			// example PlayerItemDropUtility.SetDropAllowed(true).
			get { return "PlayerItemDropUtility.SetDropAllowed(" + Arg_isDropAllowed + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// The value is read just before the call, so the current blackboard value is used.
				var _isDropAllowed = Arg_isDropAllowed.value;
				TalviNex.PlayerItemDropUtility.SetDropAllowed(_isDropAllowed);
				EndAction(true);
			}
			catch (Exception _e)
			{
				// The log reads agent.name only when an agent is bound, since the call never uses it.
				Debug.LogError($"[GEF : SetDropAllowed($bool)] {(agent != null ? agent.name : "null")}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
