/*
 * Opens and closes the wish list page by sliding its box horizontally with DOTween, switching
 * input to the "UI.WishList" action map and raising the canvas sorting order while open. Opening
 * subscribes to the sleep fade-out event so the page closes itself, and closing unsubscribes.
 * OnCloseComplete fires only after the close slide finishes. When the HUD is hidden, the toggle is
 * faded out, and a page still marked open is snapped back without animation.
 */
using System;
using System.Collections;
using DG.Tweening;
using TalviNex.UI.Core.UVMP.Components;
using TalviNex.UI.Core.UVMP.Components.Context;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TalviNex.UI.WishList.Views
{
    public class WishListPageUIView : PageUIView
    {
        private const float HUD_MOVE_DURATION = 0.24f;
        private const float HUD_MOVE_EASE_AMPLITUDE = 3f;
        private const float HUD_MOVE_EASE_PERIOD = 0.5f;
        
        [SerializeField] private RectTransform _wishListBoxTransform;
        [SerializeField] private GameObject _keyGuideContainer;
        [SerializeField] private PassiveInputContextUIView _passiveInputContextUIView;
        [SerializeField] private CanvasGroup _pageCanvasGroupView;
        [SerializeField] private CanvasGroup _toggleCanvasGroup;
        [SerializeField] private Canvas _wishListCanvas;
        public Action OnCloseComplete;

        protected override void OnOpen()
        {
            _pageCanvasGroupView.interactable = true;
            GameInputManager.SwitchCurrentActionMapWithBinding("UI.WishList");
            
            // Raised above other canvases while open. It is reset to 0 only after the close slide
            // ends or when the HUD hides.
            _wishListCanvas.sortingOrder = 10;
            
            var wishListBoxRectTransform = _wishListBoxTransform;
            // Killing running tweens first keeps a pending close slide from fighting the open
            // slide.
            wishListBoxRectTransform.DOKill();
            // The box moves left by one pixel less than its width. For example, a width of 400
            // targets an anchored X of -399.
            wishListBoxRectTransform.DOAnchorPosX(-(_wishListBoxTransform.sizeDelta.x - 1f), HUD_MOVE_DURATION)
                .SetEase(Ease.InSine, HUD_MOVE_EASE_AMPLITUDE, HUD_MOVE_EASE_PERIOD)
                .OnComplete(() =>
                {
                    _keyGuideContainer.SetActive(true);
                    // Forces an immediate layout rebuild so the newly shown key guide is laid out
                    // within this frame.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(_wishListCanvas.transform as RectTransform);
                });
            
            _passiveInputContextUIView.Activate();
            
            // Closes the page when a sleep fade-out begins. OnClose removes this handler again.
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut += CloseWhileSleep;
        }

        protected override void OnClose()
        {
            _pageCanvasGroupView.interactable = false;

            var wishListBoxRectTransform = _wishListBoxTransform;
            wishListBoxRectTransform.DOKill();
            wishListBoxRectTransform.DOAnchorPosX(0f, HUD_MOVE_DURATION)
                .SetEase(Ease.InSine, HUD_MOVE_EASE_AMPLITUDE, HUD_MOVE_EASE_PERIOD)
                .OnComplete(() =>
                {
                    _wishListCanvas.sortingOrder = 0;
                    OnCloseComplete?.Invoke();
                });
                
            _passiveInputContextUIView.Deactivate();
            EventSystem.current.SetSelectedGameObject(null);
            
            _keyGuideContainer.SetActive(false);
            
            // Restores the previous map only if the wish list map is still current, so a map
            // another screen switched to is left alone.
            if (GameInputManager.PlayerInput.currentActionMap.name == "UI.WishList")
            {
                GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
            }
            
            IsOpened = false;
            
            SleepCoroutineEvent.Coroutine_OnBeginFadeOut -= CloseWhileSleep;
        }

        private IEnumerator CloseWhileSleep()
        {
            // Wrapped as a coroutine so it fits the sleep event's handler signature. It finishes
            // right after calling Close.
            Close();
            yield break;
        }

        protected override void OnHideCompleted(bool transitionSkipped)
        {
            base.OnHideCompleted(transitionSkipped);
            if (!HUDVisibilityController.IsShowed(HUDType.HUD))
            {
                _toggleCanvasGroup.alpha = 0f;
                
                // The page is still marked open, so it was hidden along with the HUD. It is reset
                // to its closed position and sorting order at once, with no animation.
                if (IsOpened)
                {
                    var rectTransform = _wishListBoxTransform;
                    rectTransform.DOKill();
                    rectTransform.anchoredPosition = new Vector2(0f, rectTransform.anchoredPosition.y);
                    
                    _wishListCanvas.sortingOrder = 0;
                    
                    _keyGuideContainer.SetActive(false);
                    
                    if (GameInputManager.PlayerInput.currentActionMap.name == "UI.WishList")
                    {
                        GameInputManager.SwitchCurrentActionMapToPreviousActionMap();
                    }
                }
            }
        }
        
        protected override void OnShowCompleted(bool transitionSkipped)
        {
            base.OnShowCompleted(transitionSkipped);
            // Restores the toggle that OnHideCompleted faded out when the HUD was hidden.
            _toggleCanvasGroup.alpha = 1f;
        }
    }
}
