/*
 * Title-menu entry, always active, that starts a new game. ExitCallback blocks input, disables the
 * character's random loop player, plays one named animation on its animator and fades the black
 * image to full opacity. It then asks NewGameLoader to start, passing the input-activation method
 * as a callback so input returns only when that loader calls it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameplayIngredients;
using NaughtyAttributes;
using TalviNex.Core.Animation;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace TalviNex
{
    [Serializable]
    public class StartNewGameTitleMenuAction : ITitleMenuAction
    {
        [SerializeField, Label("배경 FadeOut 시간")]
        private float _fadeOutBackGroundTime = 0.5f;
        
        [SerializeField, Label("버질 애니메이션 플레이어")] RandomLoopAnimationPlayer _virgilAnimationPlayer;
        [SerializeField, Label("마지막으로 실행될 애니메이션 이름")]
        string _loadLastSaveAnimationName;
        
        [SerializeField, Label("메뉴 이름")]
        LocalizedString _menuName;
        public LocalizedString MenuName => _menuName;
        public bool IsActive => true;
        [SerializeField, Label("메뉴 아이템 CanvasGroup")]
        CanvasGroup _menuItemsCanvasGroup;
        [SerializeField, Label("검은색 배경 이미지")]
        Image _blackBackgroundImage;

        public IEnumerator StartCallback(List<string> files)
        {
            yield break;
        }

        public IEnumerator ExitCallback()
        {
            GameInputManager.DeactivatePlayerInput();
            {
                _virgilAnimationPlayer.enabled = false;
                var animator = _virgilAnimationPlayer.Animator;
                animator.Play(_loadLastSaveAnimationName);
                // The fade does not begin until the named animation has finished.
                yield return animator.WaitForCompletion(_loadLastSaveAnimationName);
                
                _blackBackgroundImage.enabled = true;
                yield return _blackBackgroundImage.DOFade(1f, _fadeOutBackGroundTime).WaitForCompletion();

                // The coroutine handed out by StartNewGame is discarded, so this callback only
                // starts the load and does not wait for it.
                Manager.Get<NewGameLoader>().StartNewGame(out _, GameInputManager.ActivatePlayerInput);
            }
        }
    }
}
