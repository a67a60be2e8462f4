/*
 * Passes an IDrawable and a string ID from the blackboard to OnCancel on the bound
 * QuillController, as a NodeCanvas action. It ends immediately: with success when the call
 * returns, with failure after logging if it throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/QuillController")]
	[Name("[GEF] OnCancel($IDrawable, $string) (QuillController)", 0)]
	[Description("[자동 생성됨] QuillController의 메서드 OnCancel을(를) 호출합니다.\n(TalviNex.QuillController)")]
	public class GEF_TalviNex_QuillController_OnCancel_IDrawable_string : ActionTask<TalviNex.QuillController>
	{
		[UnityEngine.TooltipAttribute("'IDrawable' 타입의 인자입니다.")]
		[Name("(▼) target",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.IDrawable> Arg_target;
		[UnityEngine.TooltipAttribute("'string' 타입의 인자입니다.")]
		[Name("(▼) targetID",0)]
		public BBParameter<System.String> Arg_targetID;
		

		protected override string info {
			get { return agentInfo + " → OnCancel(" + Arg_target + ", " + Arg_targetID + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// Both values are read before the call in parameter order; an empty or null ID is
				// passed on unchanged.
				var _target = Arg_target.value;
				var _targetID = Arg_targetID.value;
				agent.OnCancel(_target, _targetID);
				EndAction(true);
			}
			catch (Exception _e)
			{
				// The log names the agent and the method signature so the failing node can be
				// found in the console.
				Debug.LogError($"[GEF : OnCancel($IDrawable, $string)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
