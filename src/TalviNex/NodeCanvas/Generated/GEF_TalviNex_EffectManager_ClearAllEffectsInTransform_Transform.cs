/*
 * Calls the static EffectManager.ClearAllEffectsInTransform on a Transform taken from the
 * blackboard. No agent type is declared, so this node can run from any graph owner.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/EffectManager")]
	[ParadoxNotion.Design.NameAttribute("[GEF] ClearAllEffectsInTransform($Transform) (EffectManager)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] EffectManager의 메서드 ClearAllEffectsInTransform을(를) 호출합니다.\n(TalviNex.EffectManager)")]
	public class GEF_TalviNex_EffectManager_ClearAllEffectsInTransform_Transform : global::NodeCanvas.Framework.ActionTask
	{
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) target", 0)]
		[UnityEngine.TooltipAttribute("'Transform' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::UnityEngine.Transform> Arg_target;

		protected override string info
		{
			get
			{
				return "EffectManager.ClearAllEffectsInTransform(" + Arg_target + ")";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The Transform is read from the parameter directly inside the try, so an
				// exception raised while reading it is also logged and ends the node with failure.
				global::TalviNex.EffectManager.ClearAllEffectsInTransform(Arg_target.value);
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// agent can be null for this agentless task, and the log then shows "null".
				global::UnityEngine.Debug.LogError("[GEF : ClearAllEffectsInTransform($Transform)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
