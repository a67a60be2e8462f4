/*
 * Resumes paused background music through the shared GlobalAudioController. It fades over a time
 * taken from FadeOutTime or from the AudioController singleton's music crossfade time, and the
 * task ends immediately.
 */
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using TalviNex.AudioControl;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Audio")]
    [Description("일시 정지된 배경 음악을 다시 재생시키는 액션 태스크")]
    public class ResumeMusic : ActionTask
    {
        /// <summary>
        /// This value is passed to ResumeMusic as its fade time, and the inspector shows it only
        /// while UseCustomFadeoutTime is checked.
        /// </summary>
        [ShowIf("UseCustomFadeoutTime", 1)]
        public BBParameter<float> FadeOutTime = new BBParameter<float>();
        public bool UseCustomFadeoutTime = false;
        
        protected override string info
        {
            get { return "일시 정지된 배경 음악을 다시 재생시킵니다."; }
        }

        protected override void OnExecute()
        {
            // The custom time applies only when enabled; otherwise the controller's crossfade time
            // is used.
            float fadeOutTime = UseCustomFadeoutTime ? FadeOutTime.value : ClockStone.SingletonMonoBehaviour<AudioController>.Instance.musicCrossFadeTime;
            
            GlobalAudioController.Instance.ResumeMusic(fadeOutTime);
            
            // The task succeeds right away and does not wait for the resume fade.
            EndAction();
        }
    }
}
