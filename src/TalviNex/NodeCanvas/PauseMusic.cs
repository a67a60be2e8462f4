/*
 * Pauses background music through the shared GlobalAudioController. The fade time comes from the
 * task's FadeOutTime parameter or from the AudioController singleton's music crossfade time, and
 * the task then ends at once.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion;
using ParadoxNotion.Design;
using TalviNex.AudioControl;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Audio")]
    [Description("재생 중인 배경 음악을 일시 정지 시키는 액션 태스크")]
    public class PauseMusic : ActionTask
    {
        /// <summary>
        /// The inspector shows FadeOutTime only while UseCustomFadeoutTime is checked, but the
        /// stored value is kept when hidden.
        /// </summary>
        [ShowIf("UseCustomFadeoutTime", 1)]
        public BBParameter<float> FadeOutTime = new BBParameter<float>();
        public bool UseCustomFadeoutTime = false;
        
        protected override string info
        {
            get { return "재생 중인 배경 음악을 일시 정지 시킵니다."; }
        }

        protected override void OnExecute()
        {
            // When unchecked, the controller's current crossfade time is read at execution, not
            // the value stored in the field.
            float fadeOutTime = UseCustomFadeoutTime ? FadeOutTime.value : ClockStone.SingletonMonoBehaviour<AudioController>.Instance.musicCrossFadeTime;
            
            GlobalAudioController.Instance.PauseMusic(fadeOutTime);
            
            // The task succeeds in the frame it requests the pause and does not wait for the fade.
            EndAction();
        }
    }
}
