/*
 * Calls ApplyBackgroundTextureByName on the portal VFX controller agent with a sprite name from
 * the blackboard, and writes the method's bool result to a blackboard target. The node's own
 * success tracks only whether the call threw, not the value it returned.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/EntityEnvironmentVFX/EnvironmentVFXController_WitchStationPortal")]
	[ParadoxNotion.Design.NameAttribute("[GEF] ApplyBackgroundTextureByName($string) (EnvironmentVFXController_WitchStationPortal)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] EnvironmentVFXController_WitchStationPortal의 메서드 ApplyBackgroundTextureByName을(를) 호출합니다.\n(TalviNex.EntityEnvironmentVFX.EnvironmentVFXController_WitchStationPortal)")]
	public class GEF_TalviNex_EntityEnvironmentVFX_EnvironmentVFXController_WitchStationPortal_ApplyBackgroundTextureByName_string : global::NodeCanvas.Framework.ActionTask<global::TalviNex.EntityEnvironmentVFX.EnvironmentVFXController_WitchStationPortal>
	{
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) spriteName", 0)]
		[UnityEngine.TooltipAttribute("'string' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::System.String> Arg_spriteName;

		/// <summary>
		/// This parameter is an output: it receives the method's return value on each successful
		/// run.
		/// </summary>
		[ParadoxNotion.Design.NameAttribute("(▲) 반환 값", 0)]
		[UnityEngine.TooltipAttribute("('bool' 타입) 메서드의 실행 결과 값을 지정한 파라미터에 저장합니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::System.Boolean> ReturnTarget;

		protected override string info
		{
			get
			{
				return base.agentInfo + " → ApplyBackgroundTextureByName(" + Arg_spriteName + ") → " + ReturnTarget;
			}
		}

		protected override void OnExecute()
		{
			try
			{
				global::System.String spriteName = Arg_spriteName.value;
				// The result is kept in a local first, so ReturnTarget is written only after the
				// call returns without throwing.
				global::System.Boolean temp_return_method_result = agent.ApplyBackgroundTextureByName(spriteName);
				// A false result is stored here but the node still ends with success. A graph that
				// must react to false has to read ReturnTarget.
				ReturnTarget.value = temp_return_method_result;
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// When an exception occurs, ReturnTarget is left holding whatever value it had
				// before.
				global::UnityEngine.Debug.LogError("[GEF : ApplyBackgroundTextureByName($string)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
