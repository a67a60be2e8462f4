/*
 * Title-menu entry that continues from the newest save. StartCallback takes the last path in the
 * given list, loads its metadata through the platform's cache saver, and records whether the entry
 * is active and whether that save is expired. ExitCallback then either shows an expiry popup, or
 * plays the character's load animation, fades the screen to black and hands the path to
 * SavedGameLoader. StartCallback must finish before ExitCallback, because it is what fills in the
 * path and the expiry flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using TalviNex.Save;
using TalviNex.Save.Metadata;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex
{
    [Serializable]
    public class LoadLastSaveTitleMenuAction : ITitleMenuAction
    {
        private bool _isActive;
        [SerializeField, Label("버질 애니메이션 플레이어")]
        RandomLoopAnimationPlayer _virgilAnimationPlayer;
        [SerializeField, Label("마지막으로 실행될 애니메이션 이름")]
        string _loadLastSaveAnimationName;
        [SerializeField, Label("배경 FadeOut 시간")]
        private float _fadeOutBackGroundTime = 0.5f;
        
        string _lastSaveFilePath;
        bool _isLastSaveFileExpired;

        [SerializeField, Label("메뉴 이름")]
        LocalizedString _menuName;
        public LocalizedString MenuName => _menuName;
        
        [SerializeField, Label("세이브파일 만료 팝업 헬퍼")] 
        OneButtonPopupHelper _saveFileExpiredPopup;
        [SerializeField, Label("검은색 배경 이미지")]
        Image _blackBackgroundImage;

        public bool IsActive => _isActive;

        public IEnumerator StartCallback(List<string> files)
        {
            if (!files.Any())
            {
                _isActive = false;
                yield break;
            }
            
            // The list is taken to be ordered with the newest save last; for example, with [a, b,
            // c] the path becomes c.
            _lastSaveFilePath = files.Last();
            SaveMetadata metadata = null;
            AbstractMultiplatformCacheSaver multiplatformCacheSaver = AbstractMultiplatformCacheSaver.CreateCacheSaverByCurrentPlatform();
            
            yield return multiplatformCacheSaver.LoadMetadataBySaveFileNameAsync(_lastSaveFilePath, result => 
                metadata = result);

            // Without metadata the save cannot be continued, so the entry is hidden and also
            // flagged as expired. If ExitCallback still ran, it would show the popup.
            if (metadata == null)
            {
                _isActive = false;
                _isLastSaveFileExpired = true;
                yield break;
            }

            _isActive = true;
            _isLastSaveFileExpired = metadata.IsExpiredVersion();
        }

        public IEnumerator ExitCallback()
        {
            // Input stays blocked through the animation and the fade. SavedGameLoader receives
            // ActivatePlayerInput as a callback and restores input when it calls it.
            GameInputManager.DeactivatePlayerInput();
            {
                // Input comes back for the popup, so its button can close it.
                if (_isLastSaveFileExpired)
                {
                    GameInputManager.ActivatePlayerInput();
                    _saveFileExpiredPopup.Show();
                    yield break;
                }
            
                // 버질 애니메이터 로드 애니메이션
                _virgilAnimationPlayer.enabled = false;
                var animator = _virgilAnimationPlayer.Animator;
                // The named state is played directly on the animator taken from the loop player,
                // which was disabled just before. The loop player is not re-enabled here.
                animator.Play(_loadLastSaveAnimationName);
                yield return animator.WaitForCompletion(_loadLastSaveAnimationName);
            }
            // The image is enabled before the tween so the fade to full black is visible. The fade
            // lasts _fadeOutBackGroundTime seconds.
            _blackBackgroundImage.enabled = true;
            yield return _blackBackgroundImage.DOFade(1f, _fadeOutBackGroundTime).WaitForCompletion();
            
            // 로드 시작
            GameplayIngredients.Manager.Get<SavedGameLoader>().LoadGame(out var coroutine, new SavedDataSource(_lastSaveFilePath), GameInputManager.ActivatePlayerInput);
        }
    }
}
