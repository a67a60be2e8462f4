/*
 * Wraps one AddFollower call on the bound ObjectFollowController as a NodeCanvas action. When the
 * task runs, it reads the follower from its blackboard parameter and passes it on. It then
 * finishes in the same execution: with success, or with failure after logging any exception.
 */
using System;
using UnityEngine;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;

namespace TalviNex.NodeCanvas.Generated
{
	[Category("✫ TalviNex/TalviNex/ObjectFollow/ObjectFollowController")]
	[Name("[GEF] AddFollower($IFollower) (ObjectFollowController)", 0)]
	[Description("[자동 생성됨] ObjectFollowController의 메서드 AddFollower을(를) 호출합니다.\n(TalviNex.ObjectFollow.ObjectFollowController)")]
	public class GEF_TalviNex_ObjectFollow_ObjectFollowController_AddFollower_IFollower : ActionTask<TalviNex.ObjectFollow.ObjectFollowController>
	{
		[UnityEngine.TooltipAttribute("'IFollower' 타입의 인자입니다.")]
		[Name("(▼) follower",0)]
		[ParadoxNotion.Design.Header("입력")]  public BBParameter<TalviNex.ObjectFollow.IFollower> Arg_follower;
		

		protected override string info {
			get { return agentInfo + " → AddFollower(" + Arg_follower + ")"; }
		}

		protected override void OnExecute()
		{
			try
			{
				// The follower is read when the node runs, so earlier blackboard changes apply; a
				// null value is passed on without a check here.
				var _follower = Arg_follower.value;
				agent.AddFollower(_follower);
				EndAction(true);
			}
			catch (Exception _e)
			{
				Debug.LogError($"[GEF : AddFollower($IFollower)] {agent.name}에서 오류가 발생했습니다. (자세히 보려면 클릭) : {_e.Message}\n{_e.StackTrace}");
				EndAction(false);
			}
		}
	}

}
