/*
 * Runs the credits page's open, close, show and hide steps. Opening switches input to the "UI"
 * action map, and closing returns to the previous map. Showing waits one frame and one unscaled
 * second, then makes the canvas group fully opaque. Hiding fades the group out and can follow with
 * a screen transition.
 */
using System;
using System.Collections;
using NaughtyAttributes;
using TalviNex.UI.Core.UVMP.Components;
using UnityEngine;
using DG.Tweening;

namespace TalviNex.UI.Credits.Views
{
    public class CreditsPageUIView : PageUIView
    {
        [SerializeField][Label("페이지 캔버스 그룹 뷰")]
        private CanvasGroup _canvasGroupView;
        [SerializeField][Label("종료 시 페이드 아웃 시간 (초)")]
        private float _fadeOutDuration;
        [SerializeField][Label("닫을 때 스크린 트랜지션 사용")]
        private bool _useScreenTransition;
        
        protected override void OnOpen()
        {
            GameInputManager.SwitchCurrentActionMapWithBinding("UI", true);
        }

        protected override void OnClose()
        {
            GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
        }
        
        protected override IEnumerator OnShowTransition()
        {
            yield return null;
            // This is a realtime wait, so a zero time scale does not stall the show.
            yield return new WaitForSecondsRealtime(1.0f);
        }

        protected override void OnShowCompleted(bool transitionSkipped)
        {
            if (_canvasGroupView)
                _canvasGroupView.alpha = 1.0f;
        }

        protected override IEnumerator OnHideTransition()
        {
            if(_canvasGroupView)
            {
                // Stops any running tween on the group so it cannot fight the fade.
                // SetUpdate(true) keeps the fade running while time is paused.
                _canvasGroupView.DOKill();
                
                yield return _canvasGroupView.DOFade(0.0f, _fadeOutDuration).SetUpdate(true).WaitForCompletion();
            }
            
            if (_useScreenTransition)
                yield return ScreenTransition.OutCoroutine("Fade", 0.5f, Array.Empty<object>());
        }

        protected override void OnHideCompleted(bool transitionSkipped)
        {
            if(_canvasGroupView)
                _canvasGroupView.alpha = 0.0f;
        }
    }
}
