/*
 * Calls RecoverFatiguePercent on the Fatigue agent, taking a float percent and a bool flag from
 * the blackboard. The node succeeds once the call returns, and on an exception it logs the message
 * and stack trace and then fails.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/Fatigue")]
	[ParadoxNotion.Design.NameAttribute("[GEF] RecoverFatiguePercent($float, $bool) (Fatigue)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] Fatigue의 메서드 RecoverFatiguePercent을(를) 호출합니다.\n(TalviNex.Fatigue)")]
	public class GEF_TalviNex_Fatigue_RecoverFatiguePercent_float_bool : global::NodeCanvas.Framework.ActionTask<global::TalviNex.Fatigue>
	{
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) percent", 0)]
		[UnityEngine.TooltipAttribute("'float' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::System.Single> Arg_percent;

		/// <summary>
		/// The flag reaches the method unchanged. How true and false differ is decided entirely
		/// inside Fatigue.
		/// </summary>
		[ParadoxNotion.Design.NameAttribute("(▼) relative", 0)]
		[UnityEngine.TooltipAttribute("'bool' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::System.Boolean> Arg_relative;

		protected override string info
		{
			get
			{
				return base.agentInfo + " → RecoverFatiguePercent(" + Arg_percent + ", " + Arg_relative + ")";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The percent is neither clamped nor checked for range here. For example, 150 or
				// -20 is passed on exactly as given.
				global::System.Single percent = Arg_percent.value;
				global::System.Boolean relative = Arg_relative.value;
				agent.RecoverFatiguePercent(percent, relative);
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : RecoverFatiguePercent($float, $bool)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
