// Stand-in for PixelCrushers.DialogueSystem.DialogueActor (Dialogue System): ties a GameObject to a database actor and its dialogue UI settings.
using System;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public enum SubtitlePanelNumber { Default, Panel0, Panel1, Panel2, Panel3, Panel4, Panel5, Panel6, Panel7, Custom, UseBarkUI }

    public class DialogueActor : MonoBehaviour
    {
        [Serializable]
        public class StandardDialogueUISettings
        {
            public SubtitlePanelNumber subtitlePanelNumber = SubtitlePanelNumber.Default;
            public RuntimeAnimatorController portraitAnimatorController;
            public FaceInfo faceInfo = new FaceInfo();
        }

        [ActorPopup(true)] public string actor;
        public StandardDialogueUISettings standardDialogueUISettings = new StandardDialogueUISettings();

        public string GetActorName() => string.IsNullOrEmpty(actor) ? name : actor;
        public SubtitlePanelNumber GetSubtitlePanelNumber() => standardDialogueUISettings.subtitlePanelNumber;

        protected virtual void OnEnable() => CharacterInfo.RegisterActorTransform(GetActorName(), transform);
        protected virtual void OnDisable() => CharacterInfo.UnregisterActorTransform(GetActorName(), transform);
    }
}
