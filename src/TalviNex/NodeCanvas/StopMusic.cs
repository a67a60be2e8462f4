/*
 * Action that stops the current background music through the global audio controller. It can then
 * play the BGM of the player's current zone. The fade-out time is either a custom value or the
 * AudioController's music cross-fade time.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion;
using ParadoxNotion.Design;
using TalviNex.AudioControl;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Audio")]
    [Description("재생 중인 배경 음악을 중지시키는 액션 태스크")]
    public class StopMusic : ActionTask
    {
        public bool PlayCurrentZoneMusicAfterStopThisMusic = true;

        /// <summary>
        /// This toggle is shown only when zone music will not follow. OnExecute reads it either
        /// way, so a hidden true value still applies.
        /// </summary>
        [ShowIf("PlayCurrentZoneMusicAfterStopThisMusic", 0)]
        public bool UseCustomFadeoutTime = false;
        
        [ShowIf("UseCustomFadeoutTime", 1)]
        public BBParameter<float> FadeOutTime;
        
        protected override string info
        {
            get
            {
                if (PlayCurrentZoneMusicAfterStopThisMusic == false)
                {
                    return "재생 중인 배경 음악을 중지 시킵니다.";
                }
                else
                {
                    return "재생 중인 배경 음악을 중지 시키고 현재 플레이어가 위치한 존 BGM을 재생합니다.";
                }
            }
        }

        protected override void OnExecute()
        {
            // Without a custom time, the fade uses the cross-fade time configured on the
            // AudioController singleton.
            float fadeOutTime = UseCustomFadeoutTime ? FadeOutTime.value : ClockStone.SingletonMonoBehaviour<AudioController>.Instance.musicCrossFadeTime;
            
            GlobalAudioController.Instance.StopMusic(PlayCurrentZoneMusicAfterStopThisMusic, fadeOutTime);
            
            EndAction();
        }
    }
}
