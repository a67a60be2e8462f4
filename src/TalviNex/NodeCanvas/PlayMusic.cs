/*
 * Action that asks the global audio controller to play background music by id. It ends at once
 * rather than waiting for the music.
 */
using NodeCanvas.Framework;
using NodeCanvas.Tasks.Actions;
using ParadoxNotion.Design;
using TalviNex.AudioControl;
using UnityEngine;

namespace TalviNex.NodeCanvas
{
    [Category("✫ TalviNex/Audio")]
    [Description("입력받은 배경음악을 재생하는 액션 태스크")]
    public class PlayMusic : ActionTask
    {
        public BBParameter<string> MusicID = string.Empty;
        
        protected override string info
        {
            get { return $"{MusicID}를 재생합니다."; }
        }

        protected override void OnExecute()
        {
            // A missing or unset id logs an error and ends the action as failed without touching
            // audio.
            if (MusicID.isNoneOrNull)
            {
                Debug.LogError("MusicID의 값이 무결하지 않아 음악을 재생할 수 없습니다.");
                EndAction(false);
                return;
            }

            // After handing the id to GlobalAudioController the action succeeds immediately.
            GlobalAudioController.Instance.PlayMusic(MusicID.value);
            
            EndAction();
        }
    }
}
