/*
 * A title-sequence step that runs only for the "Keyboard" control scheme. It either shows the
 * input preset popup or, when loaded bindings need resolving, takes the player through an error
 * popup and then the input settings page. Play is a coroutine that waits on each popup's IsOpened
 * flag, so the screens open strictly one after another. It shares state with InputSettingsSetter's
 * static flags, clearing IsInputPresetPopupNeeded before the preset popup and
 * IsLoadConflictResolutionActive after the settings page closes.
 */
using System;
using System.Collections;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex.Title.ViewModels.SequenceSteps
{
    /// <summary>
    /// 입력 설정 UI(UVMP) 시퀀스 단계
    /// </summary>
    [Serializable]
    public class OpenInputSettingsUISequenceStep : ITitleSequenceStep
    {
        [SerializeField]
        private KeyGuideGroup _errorPopupKeyGuideGroup;

        [SerializeField] private LocalizedString _errorPopupTitleText;
        [SerializeField] private LocalizedString _errorPopupDescriptionText;

        /// <summary>
        /// This alpha is applied to the black backdrop while the settings page is open; the default
        /// of 0.5 makes it half transparent.
        /// </summary>
        [SerializeField, Label("배경 FadeOut 투명도")] private float _inputSettingsBackGroundOpacity = 0.5f;
        [SerializeField, Label("검은색 배경 이미지")] private Image _blackBackgroundImage;
        [SerializeField, Label("입력 설정")] private PageUIView _inputSettingUI;

        public bool ShouldActivate
        {
            get
            {
                var playerInput = GameInputManager.PlayerInput;
                // Unity's bool conversion makes a missing PlayerInput count as false, so the step
                // is skipped.
                return playerInput && playerInput.currentControlScheme == "Keyboard";
            }
        }

        public IEnumerator Play()
        {
            // 프리셋 팝업 노출
            if (InputSettingsSetter.IsInputPresetPopupNeeded)
            {
                // The flag is cleared first, so a later run of this step takes the conflict branch
                // unless the flag is set again.
                InputSettingsSetter.IsInputPresetPopupNeeded = false;
                var inputPresetPopup = InputPresetPopup.Show(
                    true,
                    true,
                    InputSettingsSetter.SelectedInputPresetIndex,
                    InputSettingsSetter.SetInputPreset
                );

                yield return new WaitWhile(() => inputPresetPopup.IsOpened);
            }
            else
            {
                // SaveLoad에서 넘겨진 충돌/신규/수정 후보 목록 반영
                InputSettingsSetter.InitializeConflictCandidatesFromLoad();

                // The step ends without showing any UI when loading left nothing to resolve.
                if (!InputSettingsSetter.IsLoadConflictResolutionActive)
                {
                    yield break;
                }

                _errorPopupKeyGuideGroup.Show();
                var errorPopup = OneButtonPopup.Show(
                    true,
                    _errorPopupDescriptionText,
                    null,
                    null,
                    _errorPopupTitleText
                );

                yield return new WaitWhile(() => errorPopup.IsOpened);
                _errorPopupKeyGuideGroup.Hide();

                _blackBackgroundImage.enabled = true;
                Color blackBackgroundColor = _blackBackgroundImage.color;
                blackBackgroundColor.a = _inputSettingsBackGroundOpacity;
                _blackBackgroundImage.color = blackBackgroundColor;

                _inputSettingUI.Open();
                yield return new WaitWhile(() => _inputSettingUI.IsOpened);

                InputSettingsSetter.IsLoadConflictResolutionActive = false;
                _blackBackgroundImage.enabled = false;
                _blackBackgroundImage.color = new Color(0, 0, 0, 0f);
            }
        }
    }
}
