/*
 * Shows encyclopedia pages one at a time, taking each page view from a pool keyed by page type and
 * returning it once it is replaced. SetIndex gets a view for the new page and either returns the
 * old view at once or passes both to the FlipAnimation coroutine. The coroutine plays turn
 * animations on both pages and on two flip animators, blocks input, and returns the old page when
 * the incoming animation ends. _currentPage, _previousPage and _flippingPage track the live pooled
 * views, and CleanIfAnimationInterrupted and OnDisable undo a flip that was cut short.
 */
using System;
using System.Collections;
using Opsive.UltimateInventorySystem.Core.DataStructures;


using TalviNex.Core.Animation;

using UnityEngine;
using UnityEngine.InputSystem;

namespace TalviNex
{
    public class EncyclopediaListView : MultiplePoolBasedListView<EncyclopediaPageType, IEncyclopediaPage>
    {
        /// <summary>
        /// The two unsuffixed states play on the outgoing page and _previousFlipPageAnimator. The
        /// two states below play on the incoming page and _nextFlipPageAnimator.
        /// </summary>
        private readonly static int _previousBackwardAnimationHash = Animator.StringToHash("Backward");

        private readonly static int _previousForwardAnimationHash = Animator.StringToHash("Forward");

        private readonly static int _nextBackwardAnimationHash = Animator.StringToHash("Backward_PreviousPage");

        private readonly static int _nextForwardAnimationHash = Animator.StringToHash("Forward_NextPage");

        // 현재 실행 중인 페이지 전환 애니메이션
        private Coroutine _flipAnimationCoroutine;

        /// <summary>
        /// Each page keeps its pool key with the pooled object, because Return needs that key.
        /// </summary>
        private (IPooledGameObject, EncyclopediaPageType)? _currentPage;

        private (IPooledGameObject, EncyclopediaPageType)? _previousPage;

        // The old page held by the running flip until it goes back to the pool.
        private (IPooledGameObject, EncyclopediaPageType)? _flippingPage;

        [SerializeField]
        private Animator _previousFlipPageAnimator;

        [SerializeField]
        private Animator _nextFlipPageAnimator;

        private InputActionMap _inputActionMap;

        public IUIData UIData { get; set; }

        private void OnDisable()
        {
            GameInputManager.PlayerInput.ActivateInput();
            // A running flip disabled the encyclopedia action map and only re-enables it at its
            // end, so the map is restored here when the flip had not finished.
            if (_flipAnimationCoroutine is not null) _inputActionMap?.Enable();
        }

        public void Bind(IEncyclopediaPage[] items)
        {
            Items = items;
        }

        public void SetIndex(int index, bool playFlipAnimation = false)
        {
            if (Items == null)
            {
                return;
            }

            // An out-of-range index falls back to the first page. With 5 items, index 7 or -1
            // shows page 0.
            if (index < 0 || index >= Items?.Count)
            {
                index = 0;
            }

            int previousIndex = SelectedIndex;
            SelectedIndex = index;

            _previousPage = _currentPage;

            IEncyclopediaPage page = Items[index];
            EncyclopediaPageType pageType = page?.PageType ?? EncyclopediaPageType.Empty;
            // If the pool has no view for this type, _currentPage keeps the old view and nothing
            // is returned.
            if (_pageViewPool.TryGet(pageType, out EncyclopediaPageView pageView))
            {
                pageView.SetUp(index, page, UIData);

                _currentPage = (pageView, pageType);

                // A flip starts only when a page was shown before and no other flip is running. If
                // a flip is already running, the old page goes back to the pool right away without
                // animation.
                if (playFlipAnimation && _previousPage is not null && _flipAnimationCoroutine is null)
                {
                    _flippingPage = _previousPage;
                    _flipAnimationCoroutine = StartCoroutine(FlipAnimation(
                        Math.Sign(index - previousIndex), _previousPage.Value.Item1 as EncyclopediaPageView,
                        pageView, _previousPage.Value.Item2));
                    // When the animators are missing, the coroutine runs to its end inside
                    // StartCoroutine and clears both fields before this assignment stores its
                    // handle. The handle is cleared again here so later flips are not blocked.
                    if (_flippingPage is null) _flipAnimationCoroutine = null;
                }
                else if (_previousPage is not null)
                {
                    _pageViewPool.Return(_previousPage.Value.Item2, _previousPage.Value.Item1);
                }
                else if (playFlipAnimation)
                {
                    Debug.LogError("[도감] 이전 페이지가 없는 상태로 페이지 이동 애니메이션이 재생되었습니다.");
                }
            }
        }

        private IEnumerator FlipAnimation(int direction, EncyclopediaPageView previous, EncyclopediaPageView next,
            EncyclopediaPageType previousType)
        {
            GameInputManager.PlayerInput.DeactivateInput();

            var canPlayAnimation = previous.Animator != null && next.Animator != null;
            if (canPlayAnimation)
            {
                // The direction comes from Math.Sign(index - previousIndex). Going from 3 to 4
                // gives 1 and plays Forward; going from 4 to 3 gives -1 and plays Backward. The
                // same index gives 0 and also plays Backward.
                var previousAnimationHash = direction > 0
                    ? _previousForwardAnimationHash
                    : _previousBackwardAnimationHash;

                var nextAnimationHash = direction > 0
                    ? _nextForwardAnimationHash
                    : _nextBackwardAnimationHash;

                // Making the incoming page the first sibling draws it behind the outgoing page
                // while that page turns away.
                next.Self.transform.SetSiblingIndex(0);

                previous.Animator.Play(previousAnimationHash, -1, 0f);
                next.Animator.Play(nextAnimationHash, -1, 0f);

                _previousFlipPageAnimator.Play(previousAnimationHash, -1, 0f);
                _nextFlipPageAnimator.Play(nextAnimationHash, -1, 0f);

                _inputActionMap ??= GameInputManager.PlayerInput.actions.FindActionMap("UI.Encyclopedia");

                yield return null;

                _inputActionMap.Disable();
                // Only the incoming page's animation is waited on before the old page is released.
                yield return next.Animator.WaitForCompletion(nextAnimationHash);
            }

            // The old page is returned even when no animation could play.
            _pageViewPool.Return(previousType, previous);

            if (canPlayAnimation) _inputActionMap.Enable();

            _flipAnimationCoroutine = null;
            _flippingPage = null;

            GameInputManager.PlayerInput.ActivateInput();
        }

        protected override void Refresh()
        {
            // 현재 페이지의 투료를 새로고침
            if (_currentPage is { Item1: EncyclopediaPageView currentPageView })
            {
                // Only an EncyclopediaPageView is refreshed, and only the page currently shown.
                currentPageView.ReSetUp();
            }
        }

        /// <summary>
        /// Stops a running flip, re-enables the action map and returns the held outgoing page.
        /// Player input is not reactivated here; OnDisable does that.
        /// </summary>
        public void CleanIfAnimationInterrupted()
        {
            // 페이지 전환 애니메이션 중 비활성화 된 경우
            if (_flipAnimationCoroutine is not null)
            {
                StopCoroutine(_flipAnimationCoroutine);
                _flipAnimationCoroutine = null;

                _inputActionMap?.Enable();

                if (_flippingPage is not null)
                {
                    _pageViewPool.Return(_flippingPage.Value.Item2, _flippingPage.Value.Item1);
                    _flippingPage = null;
                }
            }
        }
    }
}
