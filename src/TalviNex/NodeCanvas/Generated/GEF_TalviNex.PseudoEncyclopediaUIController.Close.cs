/*
 * Turns a Close call on the bound PseudoEncyclopediaUIController into a NodeCanvas action with no
 * inputs. It succeeds once Close returns, and fails after logging the message and stack trace if
 * Close throws.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/PseudoEncyclopediaUIController")]
	[Name("[GEF] Close() (PseudoEncyclopediaUIController)", 0)]
	[Description("[자동 생성됨] PseudoEncyclopediaUIController의 메서드 Close을(를) 호출합니다.\n(TalviNex.PseudoEncyclopediaUIController)")]
	public class GEF_TalviNex_PseudoEncyclopediaUIController_Close : ActionTask<TalviNex.PseudoEncyclopediaUIController>
	{
		protected override string info {
			get { return agentInfo + " → Close()"; }
		}

		protected override void OnExecute()
		{
			try
			{
				agent.Close();
				// This line is reached only when Close returns normally, so the action always
				// finishes within this single OnExecute.
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : Close()] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
