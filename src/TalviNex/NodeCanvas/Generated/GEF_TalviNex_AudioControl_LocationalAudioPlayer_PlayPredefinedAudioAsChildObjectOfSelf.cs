/*
 * Calls PlayPredefinedAudioAsChildObjectOfSelf on the LocationalAudioPlayer agent with no
 * arguments, so this task has no blackboard inputs and nothing to store. The action ends in the
 * same call, with success if the method returns and failure after logging if it throws.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/TalviNex/AudioControl/LocationalAudioPlayer")]
    [Name("[GEF] PlayPredefinedAudioAsChildObjectOfSelf() (LocationalAudioPlayer)")]
    [Description(
        "[자동 생성됨] LocationalAudioPlayer의 메서드 PlayPredefinedAudioAsChildObjectOfSelf을(를) 호출합니다.\n(TalviNex.AudioControl.LocationalAudioPlayer)")]
    public class GEF_TalviNex_AudioControl_LocationalAudioPlayer_PlayPredefinedAudioAsChildObjectOfSelf : ActionTask<global::TalviNex.AudioControl.LocationalAudioPlayer>
    {
        protected override string info
        {
            get { return base.agentInfo + " → PlayPredefinedAudioAsChildObjectOfSelf()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                agent.PlayPredefinedAudioAsChildObjectOfSelf();
                EndAction(true);
            }
            catch (Exception e)
            {
                // The error is logged rather than rethrown, so the graph sees a failed action and
                // keeps running.
                Debug.LogError("[GEF : PlayPredefinedAudioAsChildObjectOfSelf()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
