/*
 * Title-menu entry that opens the save-file list. It is active only when StartCallback receives at
 * least one file. On exit it blocks input, fades the black backdrop to a partial opacity, restores
 * input, hides the title screen through its canvas group, and opens the load UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex
{
    [Serializable]
    public class LoadSaveFileTitleMenuAction : ITitleMenuAction
    {
        private bool _isActive;
        [SerializeField, Label("배경 FadeOut 투명도")]
        private float _fadeOutBackGroundOpacity = 0.5f;
        [SerializeField, Label("배경 FadeOut 시간")]
        private float _fadeOutBackGroundTime = 0.5f;
        
        [SerializeField, Label("메뉴 이름")]
        LocalizedString _menuName;
        public LocalizedString MenuName => _menuName;

        [SerializeField, Label("타이틀 화면 캔버스 그룹")]
        CanvasGroup _titleScreenCanvasGroup;
        [SerializeField, Label("검은색 배경 이미지")]
        Image _blackBackgroundImage;
        [SerializeField]
        SaveFileLoadUIController _saveFileLoadUIController;

        public bool IsActive => _isActive;

        public IEnumerator StartCallback(List<string> files)
        {
            // An empty list hides the entry. Unlike continuing the last save, no metadata is read
            // here.
            _isActive = files.Any();
            yield break;
        }

        public IEnumerator ExitCallback()
        {
            GameInputManager.DeactivatePlayerInput();
            {
                _blackBackgroundImage.enabled = true;
                // The fade stops at _fadeOutBackGroundOpacity, which is 0.5 by default, so the
                // backdrop ends half dark rather than fully black.
                yield return _blackBackgroundImage.DOFade(_fadeOutBackGroundOpacity, _fadeOutBackGroundTime).WaitForCompletion();
            }
            // Input is restored before the load UI opens, so that UI receives input as soon as it
            // appears.
            GameInputManager.ActivatePlayerInput();
            _titleScreenCanvasGroup.alpha = 0f;
            _saveFileLoadUIController.OpenDirectly();
        }
    }
}
