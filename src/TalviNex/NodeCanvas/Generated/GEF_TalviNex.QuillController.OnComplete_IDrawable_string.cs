/*
 * Invokes OnComplete on the bound QuillController with an IDrawable and a string ID from
 * blackboard parameters. It finishes the NodeCanvas action in the same execution: with success if
 * the call returns, or with a logged failure if it throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/QuillController")]
	[Name("[GEF] OnComplete($IDrawable, $string) (QuillController)", 0)]
	[Description("[자동 생성됨] QuillController의 메서드 OnComplete을(를) 호출합니다.\n(TalviNex.QuillController)")]
	public class GEF_TalviNex_QuillController_OnComplete_IDrawable_string : ActionTask<TalviNex.QuillController>
	{
		[UnityEngine.TooltipAttribute("'IDrawable' 타입의 인자입니다.")]
		[Name("(▼) target",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.IDrawable> Arg_target;
		[UnityEngine.TooltipAttribute("'string' 타입의 인자입니다.")]
		[Name("(▼) targetID",0)]
		public BBParameter<System.String> Arg_targetID;
		

		protected override string info {
			get { return agentInfo + " → OnComplete(" + Arg_target + ", " + Arg_targetID + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// Target and ID are read independently; this node does not check that the ID
				// belongs to the target.
				var _target = Arg_target.value;
				var _targetID = Arg_targetID.value;
				agent.OnComplete(_target, _targetID);
				// Success reflects only that OnComplete returned normally.
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : OnComplete($IDrawable, $string)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
