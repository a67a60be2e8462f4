/*
 * Changes the Player actor's face and hat in subtitle panel 0 through PlayerFaceController. The
 * face is parameter 0 and the hat is parameter 1, and it uses the faceInfo from the actor's
 * DialogueActor settings.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 플레이어 표정 변경 Command
    public class SequencerCommandSetPlayerFace : SequencerCommand
    {
        public void Awake()
        {
            // Command line: SetPlayerFace(face, hat)
            string targetName = "Player";
            string faceName = GetParameterAs<string>(0, "");
            var hatName = GetParameterAs<string>(1, "");
            // Get subject:
            Transform subjectTransform = PixelCrushers.DialogueSystem.CharacterInfo.GetRegisteredActorTransform(targetName) ?? SequencerTools.GetSubject(targetName, speaker, listener, speaker);
            // If no DialogueActor is on the resolved transform, an error is logged and nothing
            // changes.
            DialogueActor da = subjectTransform?.GetComponent<DialogueActor>();
            if (da == null)
            {
                Debug.LogError(targetName + "(이)라는 Actor가 없습니다!");
                Stop();
                return;
            }
            // 표정을 설정하는 대상은 대화 중이어야한다.
            StandardDialogueUI standardUI = DialogueManager.DialogueUI as StandardDialogueUI;
            // Panel 0 is fixed here, whereas SetFace reads the actor's panel number.
            int faceIndex = 0;
            var subtitlePanel = standardUI.conversationUIElements.subtitlePanels[faceIndex];
            subtitlePanel.GetComponent<PlayerFaceController>().SetFaceWithHat(da.standardDialogueUISettings.faceInfo, faceName, hatName);
            Stop();
        }
    }
}
