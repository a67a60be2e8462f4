/*
 * Runs CheckIfTargetIsDrawable on the bound QuillController for an IDrawable taken from the
 * blackboard. The bool answer goes into ReturnTarget. The action's own status says only whether
 * the call threw; e.g. a false answer still yields success.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/QuillController")]
	[Name("[GEF] CheckIfTargetIsDrawable($IDrawable) (QuillController)", 0)]
	[Description("[자동 생성됨] QuillController의 메서드 CheckIfTargetIsDrawable을(를) 호출합니다.\n(TalviNex.QuillController)")]
	public class GEF_TalviNex_QuillController_CheckIfTargetIsDrawable_IDrawable : ActionTask<TalviNex.QuillController>
	{
		[UnityEngine.TooltipAttribute("'IDrawable' 타입의 인자입니다.")]
		[Name("(▼) target",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.IDrawable> Arg_target;
		[UnityEngine.TooltipAttribute("('bool' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		[Name("(▲) 반환 값",0)]
    public BBParameter<System.Boolean> ReturnTarget;
		

		protected override string info {
			// The summary appends the output, e.g. agent → CheckIfTargetIsDrawable(target) →
			// result parameter.
			get { return agentInfo + " → CheckIfTargetIsDrawable(" + Arg_target + ") → " + ReturnTarget; }
		}

		protected override void OnExecute()
		{
			try
			{
				var _target = Arg_target.value;
				var _returnValue = agent.CheckIfTargetIsDrawable(_target);
				// The value is assigned after the call completes, so a thrown exception leaves the
				// previous stored value in place.
				ReturnTarget.value = _returnValue;
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : CheckIfTargetIsDrawable($IDrawable)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
