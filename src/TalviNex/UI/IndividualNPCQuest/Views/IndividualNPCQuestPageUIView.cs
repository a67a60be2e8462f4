/*
 * A page view shown over a dialogue. On open it remembers the selected UI object, hides the HUD
 * and player portrait, pauses the dialogue and shows key guides. On close it reverses each of
 * these steps and continues the dialogue. The show transition leaves player input on until the
 * current text animator has shown every letter, then turns it off and switches to the page's own
 * action map.
 */
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.IndividualNPCQuest.ViewModels;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalviNex.UI.IndividualNPCQuest.Views
{
    public class IndividualNPCQuestPageUIView : PageUIView
    {
        [SerializeField]
        private TalviNex.UI.IndividualNPCQuest.ViewModels.QuestPreviewUIViewModel _previewUIViewModel;

        [SerializeField]
        private TalviNex.UI.Core.UVMP.Components.Context.PassiveInputContextUIView _passiveInputContextUIView;

        [SerializeField]
        private KeyGuideGroup _keyGuideGroup;

        private GameObject _lastSelectedGameObject;

        private bool _textAnimationPlaying;

        private CustomTextAnimatorPlayer _customTextAnimatorPlayer;

        protected override void OnOpen()
        {
            // Keeps the earliest selection until OnClose clears it, so a repeated open does not
            // overwrite it.
            if (_lastSelectedGameObject == null)
            {
                _lastSelectedGameObject = EventSystem.current.currentSelectedGameObject;
            }

            _customTextAnimatorPlayer = DialogueController.Instance.CurrentTextAnimator;

            _passiveInputContextUIView.Activate();

            HUDVisibilityController.Hide(HUDType.All);

            DialoguePanelController.SetDialoguePanelPlayerPortrait(false);

            PixelCrushers.DialogueSystem.DialogueManager.Pause();

            _keyGuideGroup.Show();
        }

        protected override System.Collections.IEnumerator OnShowTransition()
        {
            GameInputManager.ActivatePlayerInput();

            yield return new WaitUntil(() => _customTextAnimatorPlayer.textAnimator.allLettersShown);

            GameInputManager.DeactivatePlayerInput();
            // Resumes the DialogueSystem pause and tags the request with this view's name.
            PauseController.Resume(PauseType.DialogueSystem, new PauseResumeExecuteInfo(nameof(IndividualNPCQuestPageUIView)));
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.IndividualNPCQuest", true);
        }

        protected override void OnClose()
        {
            _previewUIViewModel.gameObject.SetActive(false);

            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();

            HUDVisibilityController.Show(HUDType.All);

            DialoguePanelController.SetDialoguePanelPlayerPortrait(true);

            PixelCrushers.DialogueSystem.DialogueManager.Unpause();
            (PixelCrushers.DialogueSystem.DialogueManager.dialogueUI as PixelCrushers.DialogueSystem.AbstractDialogueUI).OnContinue();
            EventSystem.current.SetSelectedGameObject(_lastSelectedGameObject);
            // Cleared so that the next OnOpen captures a fresh selection.
            _lastSelectedGameObject = null;

            _keyGuideGroup.Hide();
        }
    }
}
