namespace TalviNex.NodeCanvas.Generated
{
	/// <summary>
	/// Wraps the static CameraManager.SetPositionToDefault as a one-shot node; it ends within the
	/// same execute, succeeding unless the call throws.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/CameraManager")]
	[ParadoxNotion.Design.NameAttribute("[GEF] SetPositionToDefault() (CameraManager)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] CameraManager의 메서드 SetPositionToDefault을(를) 호출합니다.\n(TalviNex.CameraManager)")]
	public class GEF_TalviNex_CameraManager_SetPositionToDefault : global::NodeCanvas.Framework.ActionTask
	{
		protected override string info
		{
			get
			{
				return "CameraManager.SetPositionToDefault()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				global::TalviNex.CameraManager.SetPositionToDefault();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// The log reads agent.name only when an agent is bound, so with none the log line and
				// the EndAction(false) below still run.
				global::UnityEngine.Debug.LogError("[GEF : SetPositionToDefault()] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
