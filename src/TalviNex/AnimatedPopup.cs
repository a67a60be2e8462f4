using System;
using System.Collections;
using TalviNex.Core.Animation;
using UnityEngine;
using UnityEngine.Events;

namespace TalviNex
{
    /// <summary>
    /// 애니메이터로 생성/소멸을 관리하는 팝업
    /// </summary>
    public abstract class AnimatedPopup : PopupBase
    {
        #region Serialize Field

        [Header("팝업 창 설정")]
        [Tooltip("팝업 창 생성/제거 애니메이션 관리하는 애니메이터")]
        [SerializeField] Animator _windowAnimator;
        [SerializeField] protected string _showAnimationState = "Show"; // 열기 애니메이션
        [SerializeField] protected string _hideAnimationState = "Hide"; // 닫기 애니메이션

        [SerializeField] UnityEvent _onCloseStarted;      // 페이드 아웃 시작할 때 일회성으로 호출됨
        [SerializeField] UnityEvent _onCompletelyClosed;  // 페이드 아웃 끝나고 일회성으로 호출됨

        #endregion // Serialize Field

        #region Field

        protected bool _openAnimationEnd; // 열기 애니메이션 끝남 (열기 끊김 방지에 사용됨)
        protected bool _closingStart; // 닫기 시작함 (닫기 끊김 방지에 사용됨)

        Action _closeAfterPlayAnimationCallback; // 애니메이션 실행 후 호출해줄 함수

        #endregion // Field

        #region Property

        /// <summary>
        /// Returning false tells the base not to toggle the GameObject; Open activates it itself
        /// and Close destroys it instead.
        /// </summary>
        protected override bool _isActivateOnOpenOrClose { get { return false; } }
        protected bool _isAnimatorControllerExists { get { return _windowAnimator != null && _windowAnimator.runtimeAnimatorController != null; } }

        #endregion // Property

        #region Method

        protected AnimatedPopup() { }

        public override void Initialized(NavigationalUIStack navigationalUIStack, params object[] args)
        {
            Initialize(navigationalUIStack, false);
            ClearCompletelyCloseCallback();
        }

        public override void Open()
        {
            gameObject.SetActive(true);
            _closingStart = false;
            base.Open();

            if (_isAnimatorControllerExists)
            {
                StartCoroutine(PlayAnimationWithWaitCallback(_showAnimationState,
                () =>
                {
                    _openAnimationEnd = true;
                }));
            }
            else
            {
                _openAnimationEnd = true;
            }
        }

        // 팝업 제거 (뒤로가기 버튼 두 번 누르면 팝업 창 꺼짐 방지에 사용됨)
        public override void Close()
        {
            // Ignores Close until the show animation has finished, so a second back press during
            // opening cannot start the hide early.
            if (!_openAnimationEnd)
                return;

            _closingStart = true;
            _onCloseStarted.Invoke();

            if (_isAnimatorControllerExists)
            {
                // A callback set by CloseCompletelyWithCallback replaces the default completion,
                // so _onCompletelyClosed is not invoked on that path.
                StartCoroutine(PlayAnimationWithWaitCallback(_hideAnimationState, _closeAfterPlayAnimationCallback ??
                (() =>
                {
                    base.Close();
                    Destroy(gameObject);

                    _onCompletelyClosed.Invoke();
                })));
            }
            else
            {
                // Without an animator, the completion runs right away, using the stored callback
                // when one was set.
                if (_closeAfterPlayAnimationCallback != null)
                {
                    _closeAfterPlayAnimationCallback();
                    return;
                }

                base.Close();
                Destroy(gameObject);
                _onCompletelyClosed.Invoke();
            }
        }

        // 애니메이션 실행 후 콜백 실행
        protected IEnumerator PlayAnimationWithWaitCallback(string animationState, Action callback)
        {
            // Restarts the state from normalized time 0 on layer 0 so a replayed show or hide
            // always runs in full.
            _windowAnimator.Play(animationState, 0, 0f);
            yield return _windowAnimator.WaitForCompletion(animationState);
            callback?.Invoke();
        }

        // 팝업 창 끈 후 콜백 실행
        protected void CloseWithCallback(UnityAction callback = null)
        {
            // The guard makes repeated calls during opening or closing do nothing, including not
            // running the callback.
            if (_openAnimationEnd && !_closingStart)
            {
                // Clearing the stored callback makes Close use its default completion even if an
                // earlier call had set one.
                _closeAfterPlayAnimationCallback = null;
                Close();

                // Runs right after the hide starts, before the animation finishes and before the
                // object is destroyed.
                callback?.Invoke();
            }
        }

        // 팝업 창 삭제 후 콜백 실행
        protected void CloseCompletelyWithCallback(UnityAction callback = null)
        {
            if (_openAnimationEnd && !_closingStart)
            {
                // Runs in place of the default completion, so listeners on _onCompletelyClosed are
                // skipped when closing this way.
                _closeAfterPlayAnimationCallback =
                () =>
                {
                    base.Close();
                    Destroy(gameObject);

                    callback?.Invoke();
                };

                Close();
            }
        }

        // 창 꺼지고 나서 실행할 것 추가
        protected void AddCompletelyCloseCallback(Action callback)
        {
            // Listeners added at runtime are removed again by Initialized, so add them after
            // initialization.
            _onCompletelyClosed.AddListener(new UnityAction(callback));
        }

        // _onCompletelyClosed에 리스너 삭제
        void ClearCompletelyCloseCallback()
        {
            // RemoveAllListeners only drops runtime listeners; ones set in the inspector stay.
            _onCompletelyClosed.RemoveAllListeners();
        }

        #endregion // Method
    }
}
