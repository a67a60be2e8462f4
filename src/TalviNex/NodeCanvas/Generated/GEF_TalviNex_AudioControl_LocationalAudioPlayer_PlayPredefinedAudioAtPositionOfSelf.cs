/*
 * Calls PlayPredefinedAudioAtPositionOfSelf on the LocationalAudioPlayer agent, passing no
 * arguments and storing no result. The action completes inside OnExecute: success when the call
 * returns, failure when it throws.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/TalviNex/AudioControl/LocationalAudioPlayer")]
    [Name("[GEF] PlayPredefinedAudioAtPositionOfSelf() (LocationalAudioPlayer)")]
    [Description(
        "[자동 생성됨] LocationalAudioPlayer의 메서드 PlayPredefinedAudioAtPositionOfSelf을(를) 호출합니다.\n(TalviNex.AudioControl.LocationalAudioPlayer)")]
    public class GEF_TalviNex_AudioControl_LocationalAudioPlayer_PlayPredefinedAudioAtPositionOfSelf : ActionTask<global::TalviNex.AudioControl.LocationalAudioPlayer>
    {
        protected override string info
        {
            get { return base.agentInfo + " → PlayPredefinedAudioAtPositionOfSelf()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                agent.PlayPredefinedAudioAtPositionOfSelf();
                EndAction(true);
            }
            catch (Exception e)
            {
                // Logging the agent's name with the message and stack trace shows which agent
                // failed, since the same task can be placed on many objects.
                Debug.LogError("[GEF : PlayPredefinedAudioAtPositionOfSelf()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
