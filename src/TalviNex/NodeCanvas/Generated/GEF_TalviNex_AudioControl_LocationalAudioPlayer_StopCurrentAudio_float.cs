/*
 * Stops the LocationalAudioPlayer agent's current audio through StopCurrentAudio, passing a
 * fade-out length read from a blackboard float. The action ends as soon as the call returns and
 * does not wait for any fade to finish.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/TalviNex/AudioControl/LocationalAudioPlayer")]
    [Name("[GEF] StopCurrentAudio($float) (LocationalAudioPlayer)")]
    [Description(
        "[자동 생성됨] LocationalAudioPlayer의 메서드 StopCurrentAudio을(를) 호출합니다.\n(TalviNex.AudioControl.LocationalAudioPlayer)")]
    public class GEF_TalviNex_AudioControl_LocationalAudioPlayer_StopCurrentAudio_float : ActionTask<global::TalviNex.AudioControl.LocationalAudioPlayer>
    {
        [ParadoxNotion.Design.Header("입력")]
        [Name("(▼) fadeOutLength")]
        [Tooltip("'float' 타입의 인자입니다.")]
        public BBParameter<float> Arg_fadeOutLength;

        protected override string info
        {
            get { return base.agentInfo + " → StopCurrentAudio(" + Arg_fadeOutLength + ")"; }
        }

        protected override void OnExecute()
        {
            try
            {
                // The value is passed as-is with no clamping here, so zero or a negative length
                // reaches StopCurrentAudio unchanged; for example, a bound 1.5 is sent as 1.5.
                var _fadeOutLength = Arg_fadeOutLength.value;
                agent.StopCurrentAudio(_fadeOutLength);
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : StopCurrentAudio($float)] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
