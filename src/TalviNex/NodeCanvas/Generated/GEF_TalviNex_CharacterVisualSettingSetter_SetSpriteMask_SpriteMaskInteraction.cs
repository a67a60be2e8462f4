/*
 * Calls SetSpriteMask on the agent, which must be a CharacterVisualSettingSetter, using one
 * blackboard-bound SpriteMaskInteraction value. The node ends with success after the call returns,
 * or with failure after an exception is logged.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/CharacterVisualSettingSetter")]
	[ParadoxNotion.Design.NameAttribute("[GEF] SetSpriteMask($SpriteMaskInteraction) (CharacterVisualSettingSetter)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] CharacterVisualSettingSetter의 메서드 SetSpriteMask을(를) 호출합니다.\n(TalviNex.CharacterVisualSettingSetter)")]
	public class GEF_TalviNex_CharacterVisualSettingSetter_SetSpriteMask_SpriteMaskInteraction : global::NodeCanvas.Framework.ActionTask<global::TalviNex.CharacterVisualSettingSetter>
	{
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) spriteMaskInteraction", 0)]
		[UnityEngine.TooltipAttribute("'global::UnityEngine.SpriteMaskInteraction' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::UnityEngine.SpriteMaskInteraction> Arg_spriteMaskInteraction;

		protected override string info
		{
			get
			{
				// The editor label is the agent description followed by the argument's own string
				// form.
				return base.agentInfo + " → SetSpriteMask(" + Arg_spriteMaskInteraction + ")";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				global::UnityEngine.SpriteMaskInteraction spriteMaskInteraction = Arg_spriteMaskInteraction.value;
				// The enum value is passed through unchanged. Whatever SetSpriteMask does with it
				// happens on the bound component.
				agent.SetSpriteMask(spriteMaskInteraction);
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// The log names the agent object, since the call above ran on that agent.
				global::UnityEngine.Debug.LogError("[GEF : SetSpriteMask($SpriteMaskInteraction)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
