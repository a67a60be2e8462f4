/*
 * Defines two action nodes for a JumpDataReceiver agent, which call InvokeFinishCallback and
 * InvokeReadyCallback. Each node ends in the same frame, with success after the call returns or
 * with failure after logging an exception. Whatever callbacks those methods invoke is held by the
 * agent, not by these nodes.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/Core/Action/Jump/JumpDataReceiver")]
	[ParadoxNotion.Design.NameAttribute("[GEF] InvokeFinishCallback() (JumpDataReceiver)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] JumpDataReceiver의 메서드 InvokeFinishCallback을(를) 호출합니다.\n(TalviNex.Core.Action.Jump.JumpDataReceiver)")]
	public class GEF_TalviNex_Core_Action_Jump_JumpDataReceiver_InvokeFinishCallback : global::NodeCanvas.Framework.ActionTask<global::TalviNex.Core.Action.Jump.JumpDataReceiver>
	{
		protected override string info
		{
			get
			{
				return base.agentInfo + " → InvokeFinishCallback()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The node reports success as soon as this call returns, without waiting for
				// anything the callback starts.
				agent.InvokeFinishCallback();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// An exception thrown by the invoked callback is also caught here, and it marks
				// this node as failed.
				global::UnityEngine.Debug.LogError("[GEF : InvokeFinishCallback()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

	/// <summary>
	/// This is the ready-callback counterpart of the finish node above, with the same success and
	/// failure handling.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/Core/Action/Jump/JumpDataReceiver")]
	[ParadoxNotion.Design.NameAttribute("[GEF] InvokeReadyCallback() (JumpDataReceiver)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] JumpDataReceiver의 메서드 InvokeReadyCallback을(를) 호출합니다.\n(TalviNex.Core.Action.Jump.JumpDataReceiver)")]
	public class GEF_TalviNex_Core_Action_Jump_JumpDataReceiver_InvokeReadyCallback : global::NodeCanvas.Framework.ActionTask<global::TalviNex.Core.Action.Jump.JumpDataReceiver>
	{
		protected override string info
		{
			get
			{
				return base.agentInfo + " → InvokeReadyCallback()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The agent decides what the ready callback does, including what happens when no
				// callback is set.
				agent.InvokeReadyCallback();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : InvokeReadyCallback()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
