/*
 * Defines two action nodes for an InitialStateSave agent: one calls ResetInitialState and the
 * other calls SaveInitialState. Each node takes no arguments, succeeds once its call returns, and
 * fails after logging the exception if the call throws. The two nodes share no state, so any order
 * between saving and resetting is set by the graph that places them.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/ContentFeatures/InitialStateSave/InitialStateSave")]
	[ParadoxNotion.Design.NameAttribute("[GEF] ResetInitialState() (InitialStateSave)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] InitialStateSave의 메서드 ResetInitialState을(를) 호출합니다.\n(TalviNex.ContentFeatures.InitialStateSave.InitialStateSave)")]
	public class GEF_TalviNex_ContentFeatures_InitialStateSave_InitialStateSave_ResetInitialState : global::NodeCanvas.Framework.ActionTask<global::TalviNex.ContentFeatures.InitialStateSave.InitialStateSave>
	{
		/// <summary>
		/// The editor label shows the agent and then the method name, with no arguments to list.
		/// </summary>
		protected override string info
		{
			get
			{
				return base.agentInfo + " → ResetInitialState()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The call runs synchronously, so the node finishes in the same frame it starts.
				agent.ResetInitialState();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : ResetInitialState()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

	/// <summary>
	/// This is the saving counterpart of the reset node above and follows the same execute,
	/// succeed, or log-and-fail pattern.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/ContentFeatures/InitialStateSave/InitialStateSave")]
	[ParadoxNotion.Design.NameAttribute("[GEF] SaveInitialState() (InitialStateSave)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] InitialStateSave의 메서드 SaveInitialState을(를) 호출합니다.\n(TalviNex.ContentFeatures.InitialStateSave.InitialStateSave)")]
	public class GEF_TalviNex_ContentFeatures_InitialStateSave_InitialStateSave_SaveInitialState : global::NodeCanvas.Framework.ActionTask<global::TalviNex.ContentFeatures.InitialStateSave.InitialStateSave>
	{
		protected override string info
		{
			get
			{
				return base.agentInfo + " → SaveInitialState()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The saving itself happens inside the agent; this node only triggers it.
				agent.SaveInitialState();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : SaveInitialState()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
