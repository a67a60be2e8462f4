/*
 * Exposes OnStart on the bound QuillController as a NodeCanvas action taking one IDrawable from
 * the blackboard. It ends with success after the call returns, or logs and fails if the call
 * throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/QuillController")]
	[Name("[GEF] OnStart($IDrawable) (QuillController)", 0)]
	[Description("[자동 생성됨] QuillController의 메서드 OnStart을(를) 호출합니다.\n(TalviNex.QuillController)")]
	public class GEF_TalviNex_QuillController_OnStart_IDrawable : ActionTask<TalviNex.QuillController>
	{
		[UnityEngine.TooltipAttribute("'IDrawable' 타입의 인자입니다.")]
		[Name("(▼) target",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.IDrawable> Arg_target;
		

		protected override string info {
			get { return agentInfo + " → OnStart(" + Arg_target + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// The target is read when the node runs and is not checked for null before the
				// call.
				var _target = Arg_target.value;
				agent.OnStart(_target);
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : OnStart($IDrawable)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
