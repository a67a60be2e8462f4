/*
 * Calls Notify on the EventNotifier agent with an event name read from the blackboard. The node
 * succeeds once the call returns and fails after logging any exception.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/EventNotifier")]
	[ParadoxNotion.Design.NameAttribute("[GEF] Notify($string) (EventNotifier)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] EventNotifier의 메서드 Notify을(를) 호출합니다.\n(TalviNex.EventNotifier)")]
	public class GEF_TalviNex_EventNotifier_Notify_string : global::NodeCanvas.Framework.ActionTask<global::TalviNex.EventNotifier>
	{
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) eventName", 0)]
		[UnityEngine.TooltipAttribute("'string' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::System.String> Arg_eventName;

		protected override string info
		{
			get
			{
				return base.agentInfo + " → Notify(" + Arg_eventName + ")";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The name is passed through as read, with no check for null or empty before the
				// call.
				global::System.String eventName = Arg_eventName.value;
				agent.Notify(eventName);
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// The log names the agent so the failing object can be found in the scene.
				global::UnityEngine.Debug.LogError("[GEF : Notify($string)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
