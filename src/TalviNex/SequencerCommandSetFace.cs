/*
 * Changes the face image in the subtitle panel a named actor uses. It resolves the actor's
 * transform and reads the panel number from its DialogueActor. It maps that number to an index
 * into the standard UI's subtitle panels, then asks that panel's FaceController to apply the face
 * named in parameter 1. If the actor or panel cannot be resolved, an error is logged and the
 * command stops.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.SequencerCommands;
using UnityEngine;

namespace TalviNex
{
    // 목표가 되는 Actor 의 말풍선 영역의 이미지 표정(face) 변경(Actor Dialogue Setting을 바꾸는 것)
    public class SequencerCommandSetFace : SequencerCommand
    {
        public void Awake()
        {
            // Command line: SetFace(Actor, face)
            string targetName = GetParameterAs<string>(0, "");
            string faceName = GetParameterAs<string>(1, "");
            // Get subject:
            Transform subjectTransform = PixelCrushers.DialogueSystem.CharacterInfo.GetRegisteredActorTransform(targetName) ?? SequencerTools.GetSubject(targetName, speaker, listener, speaker);
            // A registered actor transform takes priority over the sequencer subject lookup. The
            // null-conditional leaves da null when no transform is found.
            DialogueActor da = subjectTransform?.GetComponent<DialogueActor>();
            if (da == null)
            {
                Debug.LogError(targetName + "(이)라는 Actor가 없습니다!");
                Stop();
                return;
            }
            // 표정을 설정하는 대상은 대화 중이어야한다.
            StandardDialogueUI standardUI = DialogueManager.DialogueUI as StandardDialogueUI;
            // The value -1 marks a panel setting that none of the cases below handles.
            int faceIndex = -1;
            var panel = da.GetSubtitlePanelNumber();
            switch (panel)
            {
                // Default maps to index 1, the same panel as Panel1.
                case SubtitlePanelNumber.Default:
                    faceIndex = 1;
                    break;
                case SubtitlePanelNumber.Panel0:
                    faceIndex = 0;
                    break;
                case SubtitlePanelNumber.Panel1:
                    faceIndex = 1;
                    break;
                case SubtitlePanelNumber.Panel2:
                    faceIndex = 2;
                    break;
                case SubtitlePanelNumber.Panel3:
                    faceIndex = 3;
                    break;
            }
            if (faceIndex < 0)
            {
                panel = da.GetSubtitlePanelNumber();
                
                Debug.LogError($"{panel.ToString()}은(는) 잘못된 패널 번호 입니다.");
                Stop();
                return;
            }
            // This requires DialogueUI to be a StandardDialogueUI with more than faceIndex
            // subtitle panels.
            var subtitlePanel = standardUI.conversationUIElements.subtitlePanels[faceIndex];
            subtitlePanel.GetComponent<FaceController>().SetFace(da.standardDialogueUISettings.faceInfo, faceName);
            Stop();
        }
    }
}
