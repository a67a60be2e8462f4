/*
 * Defines three action nodes for an EntityVFXController agent, which call Initialize,
 * NodeCanvas_LegacyDiveEnter, and NodeCanvas_LegacyDiveExit. Each node makes one synchronous call
 * and ends in the same frame. It succeeds when the call returns and fails after logging the
 * exception and stack trace. The nodes keep no state of their own, so the order of enter and exit
 * is set only by the graph that uses them.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/EntityEnvironmentVFX/ShaderController/Entity/EntityVFXController")]
	[ParadoxNotion.Design.NameAttribute("[GEF] Initialize() (EntityVFXController)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] EntityVFXController의 메서드 Initialize을(를) 호출합니다.\n(TalviNex.EntityEnvironmentVFX.ShaderController.Entity.EntityVFXController)")]
	public class GEF_TalviNex_EntityEnvironmentVFX_ShaderController_Entity_EntityVFXController_Initialize : global::NodeCanvas.Framework.ActionTask<global::TalviNex.EntityEnvironmentVFX.ShaderController.Entity.EntityVFXController>
	{
		protected override string info
		{
			get
			{
				// The label gives no hint that Initialize is called through a cast, which happens
				// in OnExecute below.
				return base.agentInfo + " → Initialize()";
			}
		}

		protected override void OnExecute()
		{
			// Initialize is called on the agent cast to EEVFXShaderControllerBase, so it is looked
			// up on that type. A virtual Initialize still reaches the agent's override, but a
			// member on the agent's own type that hides it with new is not the one called.
			try
			{
				((global::TalviNex.EntityEnvironmentVFX.ShaderController.EEVFXShaderControllerBase)agent).Initialize();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : Initialize()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

	/// <summary>
	/// This node triggers the dive-enter step on the same agent type with no arguments.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/EntityEnvironmentVFX/ShaderController/Entity/EntityVFXController")]
	[ParadoxNotion.Design.NameAttribute("[GEF] NodeCanvas_LegacyDiveEnter() (EntityVFXController)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] EntityVFXController의 메서드 NodeCanvas_LegacyDiveEnter을(를) 호출합니다.\n(TalviNex.EntityEnvironmentVFX.ShaderController.Entity.EntityVFXController)")]
	public class GEF_TalviNex_EntityEnvironmentVFX_ShaderController_Entity_EntityVFXController_NodeCanvas_LegacyDiveEnter : global::NodeCanvas.Framework.ActionTask<global::TalviNex.EntityEnvironmentVFX.ShaderController.Entity.EntityVFXController>
	{
		protected override string info
		{
			get
			{
				return base.agentInfo + " → NodeCanvas_LegacyDiveEnter()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// The method runs immediately on the bound agent. This node does not check whether
				// an exit has followed an earlier enter.
				agent.NodeCanvas_LegacyDiveEnter();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				global::UnityEngine.Debug.LogError("[GEF : NodeCanvas_LegacyDiveEnter()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

	/// <summary>
	/// This node triggers the dive-exit step and mirrors the enter node's handling.
	/// </summary>
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/EntityEnvironmentVFX/ShaderController/Entity/EntityVFXController")]
	[ParadoxNotion.Design.NameAttribute("[GEF] NodeCanvas_LegacyDiveExit() (EntityVFXController)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] EntityVFXController의 메서드 NodeCanvas_LegacyDiveExit을(를) 호출합니다.\n(TalviNex.EntityEnvironmentVFX.ShaderController.Entity.EntityVFXController)")]
	public class GEF_TalviNex_EntityEnvironmentVFX_ShaderController_Entity_EntityVFXController_NodeCanvas_LegacyDiveExit : global::NodeCanvas.Framework.ActionTask<global::TalviNex.EntityEnvironmentVFX.ShaderController.Entity.EntityVFXController>
	{
		protected override string info
		{
			get
			{
				return base.agentInfo + " → NodeCanvas_LegacyDiveExit()";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// As with the enter node, the graph decides when this runs. Nothing here ties it
				// to a prior dive-enter call.
				agent.NodeCanvas_LegacyDiveExit();
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// An exception inside the exit step is logged with the agent's name and the stack
				// trace, and the node ends with failure.
				global::UnityEngine.Debug.LogError("[GEF : NodeCanvas_LegacyDiveExit()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
