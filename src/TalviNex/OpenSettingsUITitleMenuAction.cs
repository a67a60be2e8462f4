/*
 * Title-menu entry, always active, that opens the general settings UI. It follows the same
 * sequence as the input-settings entry: input off, backdrop fade to a set opacity over a set time,
 * title canvas group hidden, settings opened, input back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex
{
    [Serializable]
    public class OpenSettingsUITitleMenuAction : ITitleMenuAction
    {
        [SerializeField, Label("배경 FadeOut 투명도")]
        private float _fadeOutBackGroundOpacity = 0.5f;
        [SerializeField, Label("배경 FadeOut 시간")]
        private float _fadeOutBackGroundTime = 0.5f;
        
        [SerializeField, Label("메뉴 이름")]
        LocalizedString _menuName;
        public LocalizedString MenuName => _menuName;
        
        /// <summary>
        /// No platform or save-file condition applies, so StartCallback has nothing to prepare.
        /// </summary>
        public bool IsActive => true;

        [SerializeField] 
        private SettingUI _settingUI;
        
        [SerializeField, Label("타이틀 화면 캔버스 그룹")]
        CanvasGroup _titleScreenCanvasGroup;
        [SerializeField, Label("검은색 배경 이미지")]
        Image _blackBackgroundImage;

        public IEnumerator StartCallback(List<string> files)
        {
            yield break;
        }

        public IEnumerator ExitCallback()
        {
            GameInputManager.DeactivatePlayerInput();
            _blackBackgroundImage.enabled = true;
            yield return _blackBackgroundImage.DOFade(_fadeOutBackGroundOpacity, _fadeOutBackGroundTime).WaitForCompletion();
            // Setting alpha to 0 only hides the title visually. It does not change the canvas
            // group's interactable or raycast settings.
            _titleScreenCanvasGroup.alpha = 0f;
            _settingUI.Open();
            GameInputManager.ActivatePlayerInput();
        }
    }
}
