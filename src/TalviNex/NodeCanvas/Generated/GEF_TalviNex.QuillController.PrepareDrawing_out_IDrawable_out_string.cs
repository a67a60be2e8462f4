/*
 * Calls PrepareDrawing on the bound QuillController and copies its two out results, an IDrawable
 * and a string ID, into blackboard parameters. Later nodes can then read them. The action succeeds
 * once both are stored, and fails with a logged error if the call throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/QuillController")]
	[Name("[GEF] PrepareDrawing(out $IDrawable, out $string) (QuillController)", 0)]
	[Description("[자동 생성됨] QuillController의 메서드 PrepareDrawing을(를) 호출합니다.\n(TalviNex.QuillController)")]
	public class GEF_TalviNex_QuillController_PrepareDrawing_out_IDrawable_out_string : ActionTask<TalviNex.QuillController>
	{
		/// <summary>
		/// Output only: any value held here beforehand is never passed into the call.
		/// </summary>
		[UnityEngine.TooltipAttribute("'IDrawable' 타입의 인자입니다.")]
		[Name("(▲) target",0)]
		[ParadoxNotion.Design.Header("출력")]
    public BBParameter<TalviNex.IDrawable> Out_target;
		[UnityEngine.TooltipAttribute("'string' 타입의 인자입니다.")]
		[Name("(▲) targetID",0)]
    public BBParameter<System.String> Out_targetID;
		

		/// <summary>
		/// The summary lists the output parameters in the positions of the method's out arguments.
		/// </summary>
		protected override string info {
			get { return agentInfo + " → PrepareDrawing(" + Out_target + ", " + Out_targetID + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				TalviNex.IDrawable _target;
				System.String _targetID;
				agent.PrepareDrawing(out _target, out _targetID);
				// Both outputs are written only after PrepareDrawing returns, target first and
				// then ID. If the call throws, neither parameter changes.
				Out_target.value = _target;
				Out_targetID.value = _targetID;
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : PrepareDrawing(out $IDrawable, out $string)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
