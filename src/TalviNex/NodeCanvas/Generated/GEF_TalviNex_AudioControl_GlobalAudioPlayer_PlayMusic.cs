/*
 * Calls PlayMusic on the GlobalAudioPlayer component bound as this task's agent. The action ends
 * in the same call, with success once PlayMusic returns and with failure after logging if it
 * throws, so it does not wait for the music to finish.
 */
using System;
using NodeCanvas.Framework;
using ParadoxNotion.Design;
using UnityEngine;

namespace TalviNex.NodeCanvas.Generated
{
    [Category("✫ TalviNex/TalviNex/AudioControl/GlobalAudioPlayer")]
    [Name("[GEF] PlayMusic() (GlobalAudioPlayer)")]
    [Description("[자동 생성됨] GlobalAudioPlayer의 메서드 PlayMusic을(를) 호출합니다.\n(TalviNex.AudioControl.GlobalAudioPlayer)")]
    public class GEF_TalviNex_AudioControl_GlobalAudioPlayer_PlayMusic : ActionTask<global::TalviNex.AudioControl.GlobalAudioPlayer>
    {
        protected override string info
        {
            get { return base.agentInfo + " → PlayMusic()"; }
        }

        protected override void OnExecute()
        {
            try
            {
                agent.PlayMusic();
                EndAction(true);
            }
            catch (Exception e)
            {
                Debug.LogError("[GEF : PlayMusic()] " + agent.name + "에서 오류가 발생했습니다. (자세히 보려면 클릭) : " + e.Message + "\n" + e.StackTrace);
                EndAction(false);
            }
        }
    }
}
