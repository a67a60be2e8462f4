/*
 * Calls Open on the bound PseudoEncyclopediaUIController from a NodeCanvas graph. It takes an
 * EncyclopediaInfo and two bool flags from blackboard parameters and ends the action in the same
 * execution. An exception from Open is logged with its stack trace and ends the task as failed.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/PseudoEncyclopediaUIController")]
	[Name("[GEF] Open($EncyclopediaInfo, $bool, $bool) (PseudoEncyclopediaUIController)", 0)]
	[Description("[자동 생성됨] PseudoEncyclopediaUIController의 메서드 Open을(를) 호출합니다.\n(TalviNex.PseudoEncyclopediaUIController)")]
	public class GEF_TalviNex_PseudoEncyclopediaUIController_Open_EncyclopediaInfo_bool_bool : ActionTask<TalviNex.PseudoEncyclopediaUIController>
	{
		[UnityEngine.TooltipAttribute("'EncyclopediaInfo' 타입의 인자입니다.")]
		[Name("(▼) info",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.EncyclopediaInfo> Arg_info;
		/// <summary>
		/// Only the first field declares the input header, so this field and the next one are
		/// grouped beneath it in the inspector.
		/// </summary>
		[UnityEngine.TooltipAttribute("'bool' 타입의 인자입니다.")]
		[Name("(▼) playFlipAnimation",0)]
		public BBParameter<System.Boolean> Arg_playFlipAnimation;
		[UnityEngine.TooltipAttribute("'bool' 타입의 인자입니다.")]
		[Name("(▼) forceVisibleAllPages",0)]
		public BBParameter<System.Boolean> Arg_forceVisibleAllPages;
		

		protected override string info {
			// Parameters appear in call order, e.g. agent → Open(info, playFlipAnimation,
			// forceVisibleAllPages), each shown in its parameter's string form.
			get { return agentInfo + " → Open(" + Arg_info + ", " + Arg_playFlipAnimation + ", " + Arg_forceVisibleAllPages + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// All three values are read before Open is called and are passed in the order of
				// its parameters; a failure while reading any of them is also caught below.
				var _info = Arg_info.value;
				var _playFlipAnimation = Arg_playFlipAnimation.value;
				var _forceVisibleAllPages = Arg_forceVisibleAllPages.value;
				agent.Open(_info, _playFlipAnimation, _forceVisibleAllPages);
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : Open($EncyclopediaInfo, $bool, $bool)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
