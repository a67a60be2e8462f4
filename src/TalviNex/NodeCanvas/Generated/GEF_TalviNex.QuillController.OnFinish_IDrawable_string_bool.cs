/*
 * Calls OnFinish on the bound QuillController with an IDrawable, a string ID and a completed flag,
 * all read from blackboard parameters. The action ends at once with success if the call returns.
 * If it throws, the exception message and stack trace are logged and the action ends with failure.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/QuillController")]
	[Name("[GEF] OnFinish($IDrawable, $string, $bool) (QuillController)", 0)]
	[Description("[자동 생성됨] QuillController의 메서드 OnFinish을(를) 호출합니다.\n(TalviNex.QuillController)")]
	public class GEF_TalviNex_QuillController_OnFinish_IDrawable_string_bool : ActionTask<TalviNex.QuillController>
	{
		[UnityEngine.TooltipAttribute("'IDrawable' 타입의 인자입니다.")]
		[Name("(▼) target",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.IDrawable> Arg_target;
		[UnityEngine.TooltipAttribute("'string' 타입의 인자입니다.")]
		[Name("(▼) targetID",0)]
		public BBParameter<System.String> Arg_targetID;
		/// <summary>
		/// The completed flag is passed through as is; the action's own result does not depend on
		/// it.
		/// </summary>
		[UnityEngine.TooltipAttribute("'bool' 타입의 인자입니다.")]
		[Name("(▼) completed",0)]
		public BBParameter<System.Boolean> Arg_completed;
		

		protected override string info {
			get { return agentInfo + " → OnFinish(" + Arg_target + ", " + Arg_targetID + ", " + Arg_completed + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// All three arguments are read inside the try, so a failing read also takes the
				// failure branch.
				var _target = Arg_target.value;
				var _targetID = Arg_targetID.value;
				var _completed = Arg_completed.value;
				agent.OnFinish(_target, _targetID, _completed);
				EndAction(true);
			}
			catch (Exception _e)
			{
				// The log uses agent.name, so it assumes the task has a bound agent.
				Debug.LogError($"[GEF : OnFinish($IDrawable, $string, $bool)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
