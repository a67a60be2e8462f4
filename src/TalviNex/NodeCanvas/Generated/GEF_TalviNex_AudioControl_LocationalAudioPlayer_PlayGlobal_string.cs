/*
 * Calls PlayGlobal on the LocationalAudioPlayer agent with an id taken from a blackboard
 * parameter, ending at once with success when the call returns or with failure after logging when
 * it throws.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/TalviNex/AudioControl/LocationalAudioPlayer")]
    [Name("[GEF] PlayGlobal($string) (LocationalAudioPlayer)")]
    [Description(
        "[자동 생성됨] LocationalAudioPlayer의 메서드 PlayGlobal을(를) 호출합니다.\n(TalviNex.AudioControl.LocationalAudioPlayer)")]
    public class GEF_TalviNex_AudioControl_LocationalAudioPlayer_PlayGlobal_string : ActionTask<global::TalviNex.AudioControl.LocationalAudioPlayer>
    {
        [ParadoxNotion.Design.Header("입력")] [Name("(▼) id")] [Tooltip("'string' 타입의 인자입니다.")]
        public BBParameter<string> Arg_id;

        protected override string info
        {
            // The editor summary shows the agent binding and the id parameter, so the node reads
            // like the call it makes.
            get { return base.agentInfo + " → PlayGlobal(" + Arg_id + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // The id is captured at execution time, so a blackboard variable changed
                // afterwards does not affect this call.
                var _id = Arg_id.value;
                agent.PlayGlobal(_id);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : PlayGlobal($string)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
