/*
 * Wraps two static ReformSystem calls as NodeCanvas action tasks: one switches tutorial mode off,
 * the other switches it on with an item definition. Each task finishes within its execute call. A
 * call that returns ends the action with success. Any exception is caught, logged with the agent's
 * name, message and stack trace, and ends the action with failure.
 */
namespace TalviNex.NodeCanvas.Generated
{
	/// <summary>
	/// Static call, so it acts on ReformSystem globally and not on the graph's agent.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/Core/Reform/ReformSystem")]
	[ParadoxNotion.Design.NameAttribute("[GEF] DisableTutorialMode() (ReformSystem)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] ReformSystem의 메서드 DisableTutorialMode을(를) 호출합니다.\n(TalviNex.Core.Reform.ReformSystem)")]
	public class GEF_TalviNex_Core_Reform_ReformSystem_DisableTutorialMode : global::NodeCanvas.Framework.ActionTask
	{
		/// <summary>
		/// Label the graph editor shows for this node; it names the static call the node makes.
		/// </summary>
		protected override string info
		{
			get
			{
				return "ReformSystem.DisableTutorialMode()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				global::TalviNex.Core.Reform.ReformSystem.DisableTutorialMode();
				// Reached only if the call returned without throwing, so success means the call
				// completed.
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// The agent is used only for this log text; a task with no agent still logs, with
				// "null" in its place.
				global::UnityEngine.Debug.LogError("[GEF : DisableTutorialMode()] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

	/// <summary>
	/// Pairs with DisableTutorialMode; the item definition is taken from the blackboard at execute
	/// time.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/Core/Reform/ReformSystem")]
	[ParadoxNotion.Design.NameAttribute("[GEF] EnableTutorialMode($ItemDefinition) (ReformSystem)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] ReformSystem의 메서드 EnableTutorialMode을(를) 호출합니다.\n(TalviNex.Core.Reform.ReformSystem)")]
	public class GEF_TalviNex_Core_Reform_ReformSystem_EnableTutorialMode_ItemDefinition : global::NodeCanvas.Framework.ActionTask
	{
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) tutorialItem", 0)]
		[UnityEngine.TooltipAttribute("'ItemDefinition' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::Opsive.UltimateInventorySystem.Core.ItemDefinition> Arg_tutorialItem;

		protected override string info
		{
			get
			{
				// String concatenation embeds the parameter's own string form in the label.
				return "ReformSystem.EnableTutorialMode(" + Arg_tutorialItem + ")";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// A null tutorialItem is passed straight through; this node neither rejects nor
				// defaults it.
				global::TalviNex.Core.Reform.ReformSystem.EnableTutorialMode(Arg_tutorialItem.value);
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : EnableTutorialMode($ItemDefinition)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				// The exception is not rethrown, so the graph sees only a failed action.
				EndAction(false);
			}
		}

	}

}
