/*
 * Wraps the static ChangeCurrentKeyOfZoneGlobalAudioAction.ChangeCurrentKey call as a NodeCanvas
 * action node that declares no agent type. When the node runs, it reads both blackboard-bound
 * arguments, makes the call, and ends with success. Any exception is logged and ends the node with
 * failure, so it does not escape into the graph.
 */
namespace TalviNex.NodeCanvas.Generated
{
	[ParadoxNotion.Design.CategoryAttribute("✫ TalviNex/TalviNex/ChangeCurrentKeyOfZoneGlobalAudioAction")]
	[ParadoxNotion.Design.NameAttribute("[GEF] ChangeCurrentKey($ZoneGlobalAudio, $string) (ChangeCurrentKeyOfZoneGlobalAudioAction)", 0)]
	[ParadoxNotion.Design.DescriptionAttribute("[자동 생성됨] ChangeCurrentKeyOfZoneGlobalAudioAction의 메서드 ChangeCurrentKey을(를) 호출합니다.\n(TalviNex.ChangeCurrentKeyOfZoneGlobalAudioAction)")]
	public class GEF_TalviNex_ChangeCurrentKeyOfZoneGlobalAudioAction_ChangeCurrentKey_ZoneGlobalAudio_string : global::NodeCanvas.Framework.ActionTask
	{
		/// <summary>
		/// The argument is bound through a BBParameter, so the graph can supply either a fixed
		/// value or a blackboard variable.
		/// </summary>
		[ParadoxNotion.Design.HeaderAttribute("입력")]
		[ParadoxNotion.Design.NameAttribute("(▼) audioToChange", 0)]
		[UnityEngine.TooltipAttribute("'ZoneGlobalAudio' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::TalviNex.AudioControl.ZoneGlobalAudio> Arg_audioToChange;

		[ParadoxNotion.Design.NameAttribute("(▼) key", 0)]
		[UnityEngine.TooltipAttribute("'string' 타입의 인자입니다.")]
		public global::NodeCanvas.Framework.BBParameter<global::System.String> Arg_key;

		protected override string info
		{
			get
			{
				return "ChangeCurrentKeyOfZoneGlobalAudioAction.ChangeCurrentKey(" + Arg_audioToChange + ", " + Arg_key + ")";
			}
		}

		protected override void OnExecute()
		{
			try
			{
				// Both values are read on every execution, so a blackboard change made before this
				// node runs is picked up.
				global::TalviNex.AudioControl.ZoneGlobalAudio audioToChange = Arg_audioToChange.value;
				global::System.String key = Arg_key.value;
				global::TalviNex.ChangeCurrentKeyOfZoneGlobalAudioAction.ChangeCurrentKey(audioToChange, key);
				EndAction(true);
			}
			catch (global::System.Exception ex)
			{
				// The task declares no agent type, so agent may be unbound. The log then prints
				// "null" in place of a name.
				global::UnityEngine.Debug.LogError("[GEF : ChangeCurrentKey($ZoneGlobalAudio, $string)] " + (agent != null ? agent.name : "null") + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + ex.Message + "\n" + ex.StackTrace);
				EndAction(false);
			}
		}

	}

}
